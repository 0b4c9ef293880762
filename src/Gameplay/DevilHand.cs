/*
 * Devil hand attack: plays the boss's invoke animation, waits one second, then shows a hand object
 * fixed to the camera. The cooldown that follows sets when isAttacking is cleared.
 */
using System.Collections;
using UnityEngine;

namespace Gameplay
{
    public class DevilHand : BossAttack
    {
        public GameObject devilHand;

        // Animation Clip
        private int devilHandInvokeClip = Animator.StringToHash("Devil Hand");

        protected override void Awake()
        {
            base.Awake();

            // Parenting the hand to the camera keeps it at the same spot on screen as the camera
            // moves. This spot is the local position (-3.5, -2.7, 10).
            devilHand.transform.parent = ComponentCacher.CameraTrans;
            devilHand.transform.localPosition = new Vector3(-3.5f, -2.7f, 10);
        }

        #region Make Attack
        public override IEnumerator MakeAttack()
        {
            bossController.isAttacking = true;
            bossController.anim.SetTrigger(devilHandInvokeClip);

            yield return new WaitForSeconds(1f);

            // This coroutine only ever activates the hand; nothing here turns it off.
            devilHand.SetActive(true);

            yield return new WaitForSeconds(Random.Range(delayToTheNextAttack.x, delayToTheNextAttack.y));

            bossController.isAttacking = false;
        }
        #endregion
    }
}
