/*
 * Helicopter support that drops in under the camera, fires pooled projectiles on a timer, then
 * leaves. Invoke restarts a coroutine that runs the phases: a 0.5 s tween down, a firing span, a
 * 0.5 s pause and a 1 s tween out that deactivates the object. Stop cuts this short and goes
 * straight to leaving. Projectiles report ground hits back here, and a pooled explosion effect is
 * shown at that point.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using Gameplay.Projectile;
using Spine.Unity;
using UnityEngine;

namespace Gameplay
{
    public class CaptainHelicopter : MonoBehaviour
    {
        [SerializeField] private AudioSource sfxFire;

        private IEnumerator attackCoroutine;

        private Transform trans;
        private Transform cameraTrans;

        [SerializeField] private SkeletonAnimation spineAnim;

        [SerializeField] private Vector3 startLocalPos;
        [SerializeField] private Vector3 idleLocalPos;
        [SerializeField] private Vector3 disappearLocalPos;

        [SerializeField] private GameObject projectilePrefab;
        [SerializeField] private Transform launchPos;
        [SerializeField] private Vector2 launchDir;
        [SerializeField] private float speed;
        [SerializeField] private float delayFire = 0.1f;

        [SerializeField] private GameObject fxExplosePrefab;

        /// <summary>
        /// Appear changes to Idle only when the drop-in tween completes; the coroutine waits on
        /// that.
        /// </summary>
        private enum HelicopterPharse { Appear, Idle, Disappear }

        private HelicopterPharse currentPharse;
        private List<HelicopterProjectile> projectilePools = new List<HelicopterProjectile>();
        private List<GameObject> fxExplosePool = new List<GameObject>();

        private Tweener localMoveTweener;

        private void Awake()
        {
            trans = transform;
            cameraTrans = ComponentCacher.Instance.CamFollow.transform;
            // Parenting to the camera makes every local position below relative to the view.
            trans.SetParent(cameraTrans);
        }

        public void Invoke(float duration)
        {
            gameObject.SetActive(true);
            // Clears a repeating FlushBullets left by an earlier call before the attack restarts.
            CancelInvoke();

            if (attackCoroutine != null)
            {
                StopCoroutine(attackCoroutine);
            }

            attackCoroutine = DoAttackCoroutine(duration);
            StartCoroutine(attackCoroutine);
        }

        private IEnumerator DoAttackCoroutine(float attackDuration)
        {
            currentPharse = HelicopterPharse.Appear;
            spineAnim.state.SetAnimation(0, "Idle", true);

            float timer = attackDuration;
            trans.localPosition = startLocalPos;
            // Killing the old tween stops a running disappear tween from deactivating the object
            // mid-attack.
            if (localMoveTweener != null) localMoveTweener.Kill();
            localMoveTweener = trans.DOLocalMoveY(idleLocalPos.y, 0.5f).OnComplete(() =>
            {
                currentPharse = HelicopterPharse.Idle;
            });

            yield return new WaitUntil(() => currentPharse == HelicopterPharse.Idle);

            SoundManager.PlaySound(sfxFire);
            spineAnim.state.SetAnimation(0, "Atk", true);
            // Fires at once, then every delayFire seconds; 0.1 gives 10 shots a second.
            InvokeRepeating("FlushBullets", 0, delayFire);

            // Takes off the 0.5 s drop-in, so duration 5 gives 0.5 s of arrival plus 4.5 s of
            // fire.
            timer -= 0.5f;
            while (timer > 0)
            {
                timer -= Time.deltaTime;
                yield return null;
            }

            spineAnim.state.SetAnimation(0, "Idle", true);
            SoundManager.StopSound(sfxFire);
            CancelInvoke();

            yield return new WaitForSeconds(0.5f);
            Disappear();
        }

        private void Disappear()
        {
            currentPharse = HelicopterPharse.Disappear;
            CancelInvoke();
            if (localMoveTweener != null) localMoveTweener.Kill();
            localMoveTweener = trans.DOLocalMoveY(disappearLocalPos.y, 1f).OnComplete(() =>
             {
                 // Deactivating also ends any coroutine still running on this object.
                 gameObject.SetActive(false);
             });
        }

        public void Stop()
        {
            // Skipped when inactive, since the helicopter has already left.
            if (!gameObject.activeInHierarchy) return;

            if (attackCoroutine != null)
            {
                StopCoroutine(attackCoroutine);
                attackCoroutine = null;
            }

            spineAnim.state.SetAnimation(0, "Idle", true);
            SoundManager.StopSound(sfxFire);
            Disappear();
        }

        private void FlushBullets()
        {
            HelicopterProjectile pj = GetProjectile();
            if (pj == null)
            {
                Debug.Log("Cannot get projectile");
                return;
            }

            // Each projectile gets a 5 second lifetime.
            pj.Launch(launchPos.position, launchDir.normalized, speed, 5);
        }

        private HelicopterProjectile GetProjectile()
        {
            foreach (HelicopterProjectile pj in projectilePools)
            {
                if (!pj.IsActive()) return pj;
            }

            GameObject go = Instantiate(projectilePrefab);
            HelicopterProjectile projectile = go.GetComponent<HelicopterProjectile>();
            // Gives the new projectile this helicopter so it can report ground hits.
            projectile.Init(this);
            projectilePools.Add(projectile);
            return projectile;
        }

        public void OnProjectileHitGround(Vector3 pos)
        {
            GameObject fx = GetFxExplose();
            if (fx == null)
            {
                Debug.LogError("Null Fx");
                return;
            }

            // Moved before activation so the effect appears at the hit point.
            fx.transform.position = pos;
            fx.gameObject.SetActive(true);
        }

        private GameObject GetFxExplose()
        {
            foreach (GameObject fx in fxExplosePool)
            {
                if (!fx.activeInHierarchy) return fx;
            }

            GameObject go = Instantiate(fxExplosePrefab);
            fxExplosePool.Add(go);
            return go;

        }
    }
}
