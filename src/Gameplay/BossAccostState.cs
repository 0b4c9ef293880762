/*
 * A boss state that keeps a reference to its controller. Its update and transition methods have
 * empty bodies, so the only thing it does is pass a hit on to the controller's hit animation.
 */
using UnityEngine;

namespace Gameplay
{
    public class BossAccostState : IBossState
    {
        private BossController boss;

        public BossAccostState(BossController bossController)
        {
            boss = bossController;
        }

        public void Update()
        {
           
        }

        public void ToIdleState()
        {
         
        }
        public void ToAccostState()
        {
          
        }
        public void ToBackwardState()
        {
           
        }


        public void GotHit() { boss.MakeHitClip(); }
    }
}
