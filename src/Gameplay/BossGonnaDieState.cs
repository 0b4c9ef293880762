/*
 * Boss state after health runs out: each frame it slides the boss toward camera-local x 3 and
 * still plays hit reactions. On arrival it starts DeplayExplose.
 */
using UnityEngine;

namespace Gameplay
{
    public class BossGonnaDieState : IBossState
    {
        private BossController boss;

        public BossGonnaDieState(BossController bossController)
        {
            boss = bossController;
        }

        public void Update()
        {
            MoveOnGonnaDie();
        }

        public void ToIdleState() { }

        public void ToAccostState() { }

        public void ToBackwardState() { }

        public void GotHit()
        {
            boss.MakeHitClip();
        }

        /// <summary>
        /// Move to left 
        /// </summary>
        public void MoveOnGonnaDie()
        {
            // Example: accost 4 at deltaTime 0.02 moves up to 0.08 per frame toward (3, 0).
            boss.trans.localPosition = Vector3.MoveTowards(boss.trans.localPosition, new Vector3(3, 0, boss.trans.localPosition.z), boss.moveSpeed.accost * Time.deltaTime);
            // Exact equality holds because MoveTowards returns the target itself once within one
            // step; DeplayExplose then disables the controller, so this fires only once.
            if (boss.trans.localPosition.x == 3)
                boss.StartCoroutine(boss.DeplayExplose());
        }
    }
}
