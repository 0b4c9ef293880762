/*
 * Idle boss state: each frame it moves the boss along the controller's moveDirection, and within
 * 0.1 of the target it asks the controller for a new random idle target.
 */
using UnityEngine;

namespace Gameplay
{
    public class BossIdleState : IBossState
    {
        private BossController boss;

        public BossIdleState(BossController bossController)
        {
            boss = bossController;
        }

        [System.NonSerialized]
        public Vector3 idlePos;

        public void Update()
        {
            MoveOnIdle();
            // 0.1 is the arrival tolerance; the direction is only recomputed when a new target is
            // chosen.
            if (RangeToIdlePos() < 0.1f)
                boss.SetNewIdlePosition();
        }

        public void ToIdleState() { }

        public void ToAccostState() { }

        public void ToBackwardState() { }

        private float RangeToIdlePos()
        {
            return Vector3.Distance(boss.localIdlePosition, boss.trans.localPosition);
        }

        public void SetNewIdlePos()
        {
        }

        private void MoveOnIdle()
        {
            // Translate works in the boss's own axes by default. Example: direction (4, 0, 0),
            // idle speed 0.5 and deltaTime 0.02 move 0.04 per frame.
            boss.trans.Translate(boss.moveDirection * boss.moveSpeed.idle * Time.deltaTime);
        }

        public void GotHit()
        {
            boss.MakeHitClip();
        }
    }
}
