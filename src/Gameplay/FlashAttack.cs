/*
 * A teleporting melee attack. The boss fades out, hides off-screen, reappears beside the player,
 * strikes, then fades out again and returns to a random spot in the idle area. During the whole
 * sequence the controller is taken out of idle behaviour, and bossController.isAttacking is
 * cleared only after a random cooldown. With the default timings, about 3.4 seconds pass before
 * the boss goes back to idle.
 */
using System.Collections;
using UnityEngine;

namespace Gameplay
{
    public class FlashAttack : BossAttack
    {
        public Vector2 offsetMelee = new Vector2(-2f, 0f);
        public float delayToIdle = 2f;
        public float fadeTime = 0.1f;
        public float disappearTime = 0.5f;

        public override IEnumerator MakeAttack()
        {
            bossController.isAttacking = true;
            // noneState keeps the controller's idle logic from moving the boss while this
            // coroutine places it.
            bossController.currentState = bossController.noneState;
            // The soft body stays off while the boss is hidden or being moved. It is turned back
            // on only after each fade-in.
            bossController.Body.EnableSoftBody(false);
            bossController.anim.SetTrigger(HashAnim.fadeOutHashAnim);
            yield return new WaitForSeconds(fadeTime);
            // This hides the boss by parking it far below in local space.
            trans.localPosition = new Vector3(0f, -100, 10f);
            yield return new WaitForSeconds(disappearTime);
            // The boss appears in world space at the player's position plus offsetMelee. With the
            // player at (5, 1) and the default (-2, 0), the boss lands at (3, 1, 0).
            trans.position = new Vector3(bossController.playerTrans.position.x + offsetMelee.x,
                                         bossController.playerTrans.position.y + offsetMelee.y,
                                         0f);
            bossController.anim.SetTrigger(HashAnim.fadeInHashAnim);

            yield return new WaitForSeconds(fadeTime);

            bossController.Body.EnableSoftBody(true);
            bossController.anim.SetTrigger(HashAnim.flashAtkHashAnim);


            yield return new WaitForSeconds(delayToIdle);

            bossController.Body.EnableSoftBody(false);
            bossController.anim.SetTrigger(HashAnim.fadeOutHashAnim);

            yield return new WaitForSeconds(fadeTime);

            trans.localPosition = new Vector3(0f, -30f, 0f);
            yield return new WaitForSeconds(disappearTime);

            bossController.anim.SetTrigger(HashAnim.fadeInHashAnim);
            // The new spot is a random point inside the controller's idle X and Y ranges.
            trans.localPosition = new Vector3(Random.Range(bossController.idleXArea.x, bossController.idleXArea.y), Random.Range(bossController.idleYArea.x, bossController.idleYArea.y), 10f);
            yield return new WaitForSeconds(fadeTime);

            bossController.Body.EnableSoftBody(true);
            // This resets the controller's idle target to match the new position before idleState
            // takes over again.
            bossController.SetNewIdlePosition();

            bossController.currentState = bossController.idleState;

            yield return new WaitForSeconds(Random.Range(delayToTheNextAttack.x, delayToTheNextAttack.y));
            bossController.isAttacking = false;
        }
    }
}
