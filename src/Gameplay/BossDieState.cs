/*
 * Final boss state: Update does nothing and hits and transition requests are ignored; MoveOnDie
 * slides the boss toward camera-local (5, 0).
 */
using UnityEngine;

namespace Gameplay
{
    public class BossDieState : IBossState
    {
        private BossController boss;

        public BossDieState(BossController bossController)
        {
            boss = bossController;
        }

        public void Update()
        {
        }

        public void ToAccostState() { }

        public void ToBackwardState() { }

        public void ToIdleState() { }

        public void GotHit() { }

        public void MoveOnDie()
        {
            // MoveTowards moves at most accost speed times deltaTime per call, never overshoots,
            // and keeps the current z.
            boss.trans.localPosition = Vector3.MoveTowards(boss.trans.localPosition, new Vector3(5, 0, boss.trans.localPosition.z), boss.moveSpeed.accost * Time.deltaTime);
        }
    }
}
