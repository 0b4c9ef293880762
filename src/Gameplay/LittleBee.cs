/*
 * One bee used by BeeInvoker, kept under the camera. Attack puts it at the right edge, flies it in
 * to a waiting spot, holds there, then dashes left with a flash effect until it is off-screen. At
 * that point it turns itself off, which marks it free for reuse.
 */
using System.Collections;
using UnityEngine;

namespace Gameplay
{
    public class LittleBee : MonoBehaviour
    {
        Transform trans;
        public float idlePos;
        public float outScreen;
        public float speed;
        public float delayToAttack;
        public Animator anim;
        public AudioSource flySound;
        public AudioSource dieSound;
        public Transform flashEffect;

        /// <summary>
        /// This must run before Attack, because it caches trans. The flash effect is moved under
        /// the camera so that it no longer follows the bee.
        /// </summary>
        public void SetParent()
        {
            trans = transform;
            trans.parent = Camera.main.transform;
            flashEffect.parent = Camera.main.transform;
        }

        public void Attack(float height)
        {
            // The bee starts at camera-local x = 10 at the height it is given. Attack can be
            // called only when the bee is inactive.
            trans.localPosition = new Vector3(10f, height, 10f);
            gameObject.SetActive(true);
            StartCoroutine(DoAttackCoroutine());
        }

        IEnumerator DoAttackCoroutine()
        {
            anim.SetTrigger(HashAnim.atkHashAnim);
            if (SoundManager.soundOn) flySound.Play();
            // The bee approaches at a fixed 20 units per second. It then snaps to idlePos, because
            // the last step usually overshoots.
            while (trans.localPosition.x > idlePos)
            {
                trans.Translate(Vector3.left * 20f * Time.deltaTime);
                yield return null;
            }
            trans.localPosition = new Vector3(idlePos, trans.localPosition.y, trans.localPosition.z);
            yield return new WaitForSeconds(0.1f);
            anim.SetTrigger(HashAnim.idleHashAnim);

            yield return new WaitForSeconds(delayToAttack);

            anim.SetTrigger(HashAnim.atkHashAnim);
            if (SoundManager.soundOn) flySound.Play();
            yield return new WaitForSeconds(0.1f);
            // The flash appears at the bee's position, 0.1 higher.
            flashEffect.localPosition = new Vector3(trans.localPosition.x, trans.localPosition.y + 0.1f, trans.localPosition.z);
            flashEffect.gameObject.SetActive(true);
            while (trans.localPosition.x > outScreen)
            {
                trans.Translate(Vector3.left * speed * Time.deltaTime);
                yield return null;
            }
            // Turning the bee off also ends this coroutine and frees the bee for BeeInvoker's next
            // search.
            gameObject.SetActive(false);
        }

        public void MakeBeeDieSound()
        {
            if (SoundManager.soundOn) dieSound.Play();
        }
    }
}
