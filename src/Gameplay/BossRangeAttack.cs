/*
 * Ranged attack: fires the attack trigger a random number of times, delayEachAttack seconds apart.
 * It then waits a random cooldown before clearing isAttacking. It does not change the boss's
 * current state.
 */
using System.Collections;
using UnityEngine;

namespace Gameplay
{
    public class BossRangeAttack : BossAttack
    {
        public int attackTimeMin = 1, attackTimeMax = 2;
        public float delayEachAttack = 1;

        protected override void Awake()
        {
            base.Awake();
        }

        #region Make Attack
        public override IEnumerator MakeAttack()
        {
            bossController.isAttacking = true;

            // The integer Random.Range excludes its maximum, so the +1 makes attackTimeMax
            // reachable. The defaults 1 and 2 give one or two shots.
            int timeCounter = Random.Range(attackTimeMin, attackTimeMax + 1);
            while (timeCounter > 0)
            {
                bossController.anim.SetTrigger(atkClip);
                timeCounter--;
                yield return new WaitForSeconds(delayEachAttack);
            }

            yield return new WaitForSeconds(Random.Range(delayToTheNextAttack.x, delayToTheNextAttack.y));

            bossController.isAttacking = false;
        }
        #endregion
    }
}
