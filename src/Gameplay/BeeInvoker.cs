/*
 * Summons waves of bees for the boss. Each round, which repeats a random number of times, plays
 * the attack animation and then sends numberOfInvokedBee bees from listBee one after another.
 * bossController.isAttacking stays true until every round and a random cooldown are over.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Gameplay
{
    public class BeeInvoker : BossAttack
    {
        public List<LittleBee> listBee;
        public int attackTimeMin = 1;
        public int attackTimeMax = 2;
        public int numberOfInvokedBee;
        public float delayEachAttack = 1f;
        public float delayInvokeBee = 0.25f;

        protected override void Awake()
        {
            base.Awake();
            // Each bee must be reparented here before its first Attack call, because SetParent
            // also caches the transform that Attack uses.
            for (int i = 0; i < listBee.Count; i++)
            {
                listBee[i].SetParent();
            }
        }

        public override IEnumerator MakeAttack()
        {
            bossController.isAttacking = true;
            // Integer Random.Range leaves out its upper bound, so the +1 lets attackTimeMax be
            // chosen; with 1 and 2 the boss does one or two rounds.
            int numberOfAttack = Random.Range(attackTimeMin, attackTimeMax + 1);
            while (numberOfAttack > 0)
            {
                bossController.anim.SetTrigger(atkClip);
                yield return new WaitForSeconds(1f);

                for (int i = 0; i < numberOfInvokedBee; i++)
                {
                    yield return new WaitForSeconds(delayInvokeBee);
                    for (int j = 0; j < listBee.Count; j++)
                    {
                        // A bee counts as free only while inactive, and LittleBee turns itself off
                        // once it leaves the screen. If every bee is busy, this slot sends no bee.
                        if (!listBee[j].gameObject.activeSelf)
                        {
                            // Each bee flies one unit higher than the last: i = 0, 1, 2 give
                            // heights -2.1, -1.1 and -0.1.
                            listBee[j].Attack(-2.1f + i);
                            break;
                        }
                    }
                }

                numberOfAttack--;
                yield return new WaitForSeconds(delayEachAttack);
            }

            yield return new WaitForSeconds(Random.Range(delayToTheNextAttack.x, delayToTheNextAttack.y));
            bossController.isAttacking = false;
        }
    }
}
