/*
 * A teleport with no attack. The boss fades out, hides below the view, fades back in at a random
 * point in the idle area and then resumes idling. With the default timings the move takes about
 * 0.7 seconds, and bossController.isAttacking stays set until the random cooldown ends.
 */
using System.Collections;
using UnityEngine;

namespace Gameplay
{
    public class FlashIdle : BossAttack
    {
        public float fadeTime = 0.1f;
        public float disappearTime = 0.5f;

        public override IEnumerator MakeAttack()
        {
            bossController.isAttacking = true;
            // While the boss is moved, noneState stops the controller's idle behaviour, and the
            // soft body is turned off.
            bossController.currentState = bossController.noneState;
            bossController.Body.EnableSoftBody(false);
            bossController.anim.SetTrigger(HashAnim.fadeOutHashAnim);

            yield return new WaitForSeconds(fadeTime);

            trans.localPosition = new Vector3(0f, -30f, 10f);
            yield return new WaitForSeconds(disappearTime);

            trans.localPosition = new Vector3(Random.Range(bossController.idleXArea.x, bossController.idleXArea.y), Random.Range(bossController.idleYArea.x, bossController.idleYArea.y), 10f);
            bossController.anim.SetTrigger(HashAnim.fadeInHashAnim);

            yield return new WaitForSeconds(fadeTime);

            bossController.Body.EnableSoftBody(true);
            // This syncs the controller's idle target with the new position before idleState
            // resumes.
            bossController.SetNewIdlePosition();

            bossController.currentState = bossController.idleState;

            yield return new WaitForSeconds(Random.Range(delayToTheNextAttack.x, delayToTheNextAttack.y));
            bossController.isAttacking = false;
        }
    }
}
