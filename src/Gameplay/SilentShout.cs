/*
 * A shouting attack for the boss. After the shout animation it fires four pooled projectiles at
 * the player, 1.5 seconds apart. Any projectile that hits calls MakePlayerSilent. MakePlayerSilent
 * raises the static silentShout event, shows an effect on the player and limits the player's input
 * for silentDuration. DoStopSilentCoroutine ends both effects at once and resets the input state.
 */
using System;
using System.Collections;
using UnityEngine;
using Common.Pooling;

namespace Gameplay
{
    public class SilentShout : BossAttack
    {
        public GameObject silentEffect;
        public GameObject tuneEffect;
        public float tuneBulletSpeed;
        public float silentDuration;

        public delegate void Silent(float duration);
        /// <summary>
        /// The event is static, so its subscribers hear shouts from every SilentShout instance.
        /// </summary>
        public static event Silent silentShout;

        [SerializeField]
        private ObjectPoolItem projectileItem = null;
        [SerializeField]
        private Transform firePosition = null;

        PlayerInput playerInput;
        IEnumerator silentCoroutine;
        int shoutClip = Animator.StringToHash("Shout");

        protected override void Awake()
        {
            base.Awake();

            // The silence effect is moved under the player so it follows the player, and sits 0.5
            // right and 1.5 up.
            silentEffect.transform.parent = ComponentCacher.PlayerTrans;
            silentEffect.transform.localPosition = new Vector2(0.5f, 1.5f);

            playerInput = ComponentCacher.Instance.PlayerInput;
             
        }

        public override IEnumerator MakeAttack()
        {
            bossController.isAttacking = true;

            bossController.anim.SetTrigger(shoutClip);
            yield return new WaitForSeconds(2f);

            //TuneEffect
            tuneEffect.SetActive(true);
            // Firing four shots 1.5 seconds apart keeps the tune effect on for 6 seconds.
            for (int i = 0; i < 4; i++)
            {
                FireProjectile();
                yield return new WaitForSeconds(1.5f);
            }

            tuneEffect.SetActive(false);
            yield return new WaitForSeconds(UnityEngine.Random.Range(delayToTheNextAttack.x, delayToTheNextAttack.y));

            bossController.isAttacking = false;
        }

        public void MakePlayerSilent()
        {
            if (silentShout != null)
            {
                silentShout(silentDuration);
            }

            // Stopping the earlier coroutine restarts the timer on each hit. Without this, an
            // older run could end the silence while a newer hit's time was still running.
            if (silentCoroutine != null)
            { StopCoroutine(silentCoroutine); }

            silentCoroutine = PresentSilentEffect();
            StartCoroutine(silentCoroutine);
        }

        IEnumerator PresentSilentEffect()
        {
            silentEffect.SetActive(true);
            // The input call waits one frame after the effect is shown.
            yield return null;
            playerInput.IsSkillInUse(true, 4);
            yield return new WaitForSeconds(silentDuration);
            silentEffect.SetActive(false);
            playerInput.IsSkillInUse(false, 4);
        }

        public void DoStopSilentCoroutine()
        {
            tuneEffect.SetActive(false);
            silentEffect.SetActive(false);
            playerInput.IsSkillInUse(false, 4);
            if(silentCoroutine != null)
                StopCoroutine(silentCoroutine);
        }

        public void FireProjectile()
        {
            // When the pool returns null, the shot is skipped and the firing loop continues.
            GameObject projectile = GetAProjectile();
            if (projectile != null)
            {
                Gameplay.Combat.Boss5Projectile proj = projectile.GetComponent<Gameplay.Combat.Boss5Projectile>();
                // MakePlayerSilent is passed as the impact callback, which links projectile hits
                // to the silence.
                proj.FireOnPlayer(firePosition.position, MakePlayerSilent);
            }
        }

        private GameObject GetAProjectile()
        {
            return ObjectPooler.Instance.GetPooledObject(projectileItem);
        }

    }
}
