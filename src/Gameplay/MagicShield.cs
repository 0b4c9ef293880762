/*
 * Shield that appears after a burst of hits. Each hit that stays below the threshold resets a
 * timer and enables the component. Update counts the time, and if more than one second passes
 * without a hit, it clears the count and disables itself. Reaching hitToActiveShield starts a
 * coroutine that shows the shield and makes the boss unhittable for 2 + shieldDuration seconds.
 */
using System.Collections;
using UnityEngine;

namespace Gameplay
{
    public class MagicShield : MonoBehaviour
    {
        public BossController bossController;

        [SerializeField] private int hitCounter;                        // how many times boss got hit ?
        [SerializeField] private int hitToActiveShield = 5;             // how many times boss got hit to activate shield ?

        [SerializeField] private float shieldDuration = 3;              // shield duration
        private float timeCounter;                                      // time from last hit

        private bool isActivatingShield;                                // Is shielding ?

        public Animator shield;

        private int shieldCloseClip = Animator.StringToHash("Shield Close");
        
        private void Update()
        {
            timeCounter += Time.deltaTime;
            // Example: hits at 0, 0.5, 0.9, 1.4 and 1.8 seconds reach 5 and raise the shield. A
            // 1.2 second gap between hits resets the count to zero.
            if (timeCounter > 1)
            {
                hitCounter = 0;
                this.enabled = false;
            }
        }
        public void BeHit()
        {
            hitCounter++;
            if (hitCounter >= hitToActiveShield )                           //  Activate Shield
            {
                // The isActivatingShield check stops a second coroutine from starting while one is
                // already running.
                if (!isActivatingShield)
                {
                    isActivatingShield = true;
                    StartCoroutine(DoActivateCoroutine());
                    hitCounter = 0;
                    this.enabled = false;
                } 
            }
            else                                                            // Not Activate Shield Yet
            {
                timeCounter = 0;
                this.enabled = true;
            }
        }
        IEnumerator DoActivateCoroutine()
        {
            shield.gameObject.SetActive(true);

            bossController.SetBossCanBeHit(false);

            // The fixed 2 seconds comes before shieldDuration, so the default protection lasts 5
            // seconds.
            yield return new WaitForSeconds(2f);

            yield return new WaitForSeconds(shieldDuration);

            isActivatingShield = false;// End Shielding

            shield.SetTrigger(shieldCloseClip);

            bossController.SetBossCanBeHit(true);
        }
    }
}
