/*
 * Melee attack: the boss leaves its state machine, flies to a point beside the player relative to
 * the camera, and triggers its attack clip. After delayToIdle it goes back to idle, then waits a
 * random cooldown before clearing isAttacking.
 */
using System.Collections;
using UnityEngine;

namespace Gameplay
{
    public class BossMeleeAttack : BossAttack
    {

        /// <summary>
        /// The Vector3 is converted to a Vector2, dropping z. With (-2,0) the target sits 2 units
        /// left of the player.
        /// </summary>
        public Vector2 offsetMelee = new Vector3(-2,0);

        public float delayToIdle = 2f;
        public float maxChaseDistance = 3;

        #region Make Attack
        public override IEnumerator MakeAttack()
        {
            bossController.isAttacking = true;
            // Switching to noneState keeps the state machine from moving the boss while this
            // coroutine drives the local position.
            bossController.currentState = bossController.noneState;
            // Player world position minus camera position gives a camera-relative point, which is
            // compared with the boss's local position. The first target's y is not clamped.
            localPlayerPos = new Vector3(bossController.playerTrans.position.x + offsetMelee.x - bossController.transCam.position.x
                            , bossController.playerTrans.position.y + offsetMelee.y - bossController.transCam.position.y, trans.localPosition.z);
            // MoveTowards returns the exact target once it is within one step, so the equality
            // test ends the loop.
            while (trans.localPosition != localPlayerPos)
            {
                trans.localPosition = Vector3.MoveTowards(trans.localPosition, localPlayerPos, bossController.moveSpeed.accost * Time.deltaTime);
                if (Vector3.Magnitude(new Vector3(trans.localPosition.x , trans.localPosition.y ) 
                    - new Vector3(localPlayerPos.x , localPlayerPos.y )) > maxChaseDistance)
                {
                    // The target is only re-aimed once the boss is more than maxChaseDistance from
                    // it. This time y is clamped: a relative y of 3 becomes 1.5.
                    localPlayerPos = new Vector3(bossController.playerTrans.position.x + offsetMelee.x - bossController.transCam.position.x
                                , Mathf.Clamp(bossController.playerTrans.position.y + offsetMelee.y - bossController.transCam.position.y, -2.5f, 1.5f), trans.localPosition.z);
                }
                yield return null;
            }

            bossController.anim.SetTrigger(atkClip);

            yield return new WaitForSeconds(delayToIdle);

            bossController.SetNewIdlePosition();
            bossController.currentState = bossController.idleState;

            yield return new WaitForSeconds(Random.Range(delayToTheNextAttack.x, delayToTheNextAttack.y));

            bossController.isAttacking = false;
        }
        #endregion

    }
}
