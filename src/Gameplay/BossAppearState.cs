/*
 * Entry state for the boss. Each frame it slides the boss left at the appear speed until it
 * crosses a local x threshold, then hands over to the idle state and fires the appear animation.
 */
using UnityEngine;

namespace Gameplay
{
	public class BossAppearState : IBossState
	{
        private BossController boss;

        public BossAppearState(BossController bossController)
        {
            boss = bossController;
        }

        public void Update()
        {
            MoveOnAppear();
        }

        public void ToIdleState()
        {
            // The state is switched before a new idle position is picked, so idle starts with the
            // position chosen here.
            boss.currentState = boss.idleState;
            boss.SetNewIdlePosition();
        }
        public void ToAccostState()
        {
           
        }
        public void ToBackwardState()
        {
          
        }


        private void MoveOnAppear()
        {
            boss.trans.Translate(Vector3.left * boss.moveSpeed.appear * Time.deltaTime);

            // The check uses the local x of the boss transform, not the world x.
            if(boss.trans.localPosition.x < 5)
            {
                ToIdleState();
                boss.anim.SetTrigger(HashAnim.appearHashAnim);
            }
        }

        /// <summary>
        /// Hits during the entrance do nothing.
        /// </summary>
        public void GotHit(){}
	}
}
