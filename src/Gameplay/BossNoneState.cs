/*
 * Passive boss state: it does not move the boss or change state, and only plays the hit animation
 * when struck.
 */
using UnityEngine;

namespace Gameplay
{
    public class BossNoneState : IBossState
    {
        private BossController boss;

        public BossNoneState(BossController bossController)
        {
            boss = bossController;
        }

        public void Update()
        {
        }

        public void ToIdleState() { }

        public void ToAccostState() { }

        public void ToBackwardState() { }

        public void GotHit()
        {
            boss.MakeHitClip();
        }
    }
}
