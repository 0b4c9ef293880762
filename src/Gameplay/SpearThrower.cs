/*
 * Spear attack: MakeAttack only plays the throw animation and waits out the cooldown. ThrowSpear,
 * a separate public entry, sends the spear from throwPos toward the ground just left of the
 * player. A coroutine moves it there, then plays the ground effect, vibration, camera shake and,
 * when sound is on, the hit sound.
 */
using System.Collections;
using UnityEngine;

namespace Gameplay
{
    public class SpearThrower : BossAttack
    {
        public Transform transSpear,throwPos;
        public float speed;
        public float groundY = -2.9f;
        public ParticleSystem hitGroundFX;
        public AudioSource asHitGround;

        private Vector3 throwTarget;


        protected override void Awake()
        {
            base.Awake();

            // The spear and its effect are detached so their world positions do not follow the
            // boss.
            transSpear.parent = null;
            hitGroundFX.transform.parent = null;
        }

        #region Make Attack
        public override IEnumerator MakeAttack()
        {
            bossController.isAttacking = true;
            bossController.anim.SetTrigger(HashAnim.throwHashAnim);

            yield return new WaitForSeconds(Random.Range(delayToTheNextAttack.x, delayToTheNextAttack.y));

            bossController.isAttacking = false;
        }

        public void ThrowSpear()
        {
            // Hiding the spear before moving it and showing it after means it never appears at its
            // previous position.
            transSpear.gameObject.SetActive(false);
            transSpear.position = throwPos.position;

            throwTarget = new Vector3(ComponentCacher.PlayerTrans.position.x - 0.6f, groundY, 0);

            Vector3 forward = new Vector3(throwTarget.x - transSpear.position.x, throwTarget.y - transSpear.position.y, 0);
            // With the direction in the XY plane, LookRotation's x angle holds the slope of the
            // flight line. The next line turns that slope into a rotation about z.
            transSpear.rotation = Quaternion.LookRotation(-forward);
            transSpear.eulerAngles = new Vector3(0, 0, -transSpear.eulerAngles.x);

            transSpear.gameObject.SetActive(true);


            StartCoroutine(DoThrowSpearCoroutine());
        }

        IEnumerator DoThrowSpearCoroutine()
        {
            // The target's y is groundY, so the spear stops moving exactly on the ground.
            while (transSpear.position.y > groundY)
            {
                transSpear.position = Vector3.MoveTowards(transSpear.position, throwTarget, speed * Time.deltaTime);

                yield return null;
            }

            hitGroundFX.transform.position = new Vector3(transSpear.position.x, groundY, 0);
            hitGroundFX.Play();
            SoundManager.Vibrate();
            ComponentCacher.Instance.CamFollow.ShakeOnHit();
            if (SoundManager.soundOn)
                asHitGround.Play();
        }

        #endregion
    }
}
