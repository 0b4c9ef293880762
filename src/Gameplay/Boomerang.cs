/*
 * Throws a camera-parented boomerang across the screen and brings it back to the boss. MakeAttack
 * only sets the attacking flag, fires the throw animation and waits out a cooldown.
 * ThrowTheBoomerang places and shows the boomerang and starts MoveTheBoomerang, which flies it out
 * and home again and is the only place in this class that clears bossController.isAttacking.
 */
using System.Collections;
using UnityEngine;

namespace Gameplay
{
    public class Boomerang : BossAttack
    {
        public Transform transBoomerang;
        public float throwSpeed;
        public Vector2 offsetThrow;
        public float boomerangIdleDuration;

        protected override void Awake()
        {
            base.Awake();
            // Because of this parent, every boomerang position below is in camera-local space, so
            // the flight follows the camera.
            transBoomerang.parent = Camera.main.transform;
        }

        /// <summary>
        /// The current flight target, shared by MoveTheBoomerang and RangeToTarget.
        /// </summary>
        Vector3 moveTarget;
        public override IEnumerator MakeAttack()
        {
            bossController.isAttacking = true;
            bossController.anim.SetTrigger(HashAnim.throwHashAnim);

            yield return new WaitForSeconds(Random.Range(delayToTheNextAttack.x, delayToTheNextAttack.y));
        }

        public void ThrowTheBoomerang()
        {
            transBoomerang.localPosition = new Vector3(trans.localPosition.x + offsetThrow.x, trans.localPosition.y + offsetThrow.y, 0f);
            transBoomerang.gameObject.SetActive(true);
            StartCoroutine(MoveTheBoomerang());
        }

        IEnumerator MoveTheBoomerang()
        {
            // The outbound target is at x = -8 on the camera's left side, at the player's height
            // measured from the camera.
            moveTarget = new Vector3(-8f, bossController.playerTrans.position.y - bossController.transCam.position.y, 10f);
            // Besides moving toward the target, the boomerang drifts sideways at 15% of the throw
            // speed; with throwSpeed 10 that is 1.5 units per second.
            float upSpeed = throwSpeed * 0.15f;

            // RangeToTarget checks only the x gap, so the sideways drift never stops the loop.
            while (RangeToTarget() > 0.3f)
            {
                transBoomerang.localPosition = Vector3.MoveTowards(transBoomerang.localPosition, moveTarget, throwSpeed * Time.deltaTime);
                transBoomerang.Translate(Vector3.up * upSpeed * Time.deltaTime);
                yield return null;
            }

            yield return new WaitForSeconds(boomerangIdleDuration);

            moveTarget = new Vector3(trans.localPosition.x, trans.localPosition.y + 1f, 10f);
            upSpeed = throwSpeed * 0.15f;

            while (RangeToTarget() > 0.2f)
            {
                transBoomerang.localPosition = Vector3.MoveTowards(transBoomerang.localPosition, moveTarget, throwSpeed * Time.deltaTime);
                // On the way back the drift goes down, balancing the rise on the way out.
                transBoomerang.Translate(Vector3.down * upSpeed * Time.deltaTime);
                moveTarget = new Vector3(trans.localPosition.x, trans.localPosition.y + 1f, 10f);
                yield return null;
            }

            transBoomerang.gameObject.SetActive(false);
            bossController.isAttacking = false;
        }

        /// <summary>
        /// Returns only the horizontal distance between the boomerang and moveTarget.
        /// </summary>
        float RangeToTarget()
        {
            return Mathf.Abs(moveTarget.x - transBoomerang.localPosition.x);
        }
    }
}
