/*
 * Meteor attack: after the invoke animation it launches one falling coroutine per meteor, 0.2 to
 * 0.5 seconds apart, then waits a cooldown. Each meteor starts above and ahead of the camera and
 * falls diagonally down-left to groundY. If it lands still active and near the screen, its ground
 * effect plays, the camera shakes, the device vibrates and a pooled sound plays. The meteor,
 * ground effect and explosion lists are matched by index.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Gameplay
{
    public class MeteorInvoker : BossAttack
    {
        public float meteorSpeed;
        public float groundY = -2.9f;

        public List<Transform> listMeteor;
        public List<ParticleSystem> listGroundFx;
        public List<ParticleSystem> listExploseFx;

        public List<AudioSource> listExplosionSound;


        private Transform cameraTrans;

        private CamFollow camFollow;

        // Animation Clip
        private int invokeClip = Animator.StringToHash("Meteor");


        protected override void Awake()
        {
            base.Awake();

            cameraTrans = ComponentCacher.CameraTrans;
            camFollow = ComponentCacher.Instance.CamFollow;

            // Detaching the meteors and effects from the boss makes their world positions
            // independent of the boss's movement.
            for (int i = 0; i < listMeteor.Count; i++)
                listMeteor[i].parent = null;
            for (int i = 0; i < listGroundFx.Count; i++)
                listGroundFx[i].transform.parent = null;
            for (int i = 0; i < listExploseFx.Count; i++)
                listExploseFx[i].transform.parent = null;
        }

        #region Make Attack
        public override IEnumerator MakeAttack()
        {
            bossController.isAttacking = true;
            bossController.anim.SetTrigger(invokeClip);

            yield return new WaitForSeconds(1f);



            for (int i = 0; i < listMeteor.Count; i++)
            {
                StartCoroutine(DoFallMeteor(i));
                yield return new WaitForSeconds(Random.Range(0.2f, 0.5f));
            }

            yield return new WaitForSeconds(Random.Range(delayToTheNextAttack.x, delayToTheNextAttack.y));

            bossController.isAttacking = false;
        }

        #endregion
        IEnumerator DoFallMeteor(int meteorID)
        {

            // Example: with the camera at (0,0), a start x of 12 gives a start of (12,5) and an
            // end of (2,-2.9). The two-argument Vector3 sets z to 0.
            Vector3 start = new Vector3(Random.Range(cameraTrans.position.x + 5, cameraTrans.position.x + 30), cameraTrans.position.y + 5, 0);
            Vector3 end = new Vector3(start.x - 10, groundY);
            listMeteor[meteorID].position = start;

            listMeteor[meteorID].gameObject.SetActive(true);

            float speed = meteorSpeed + Random.Range(1f, 3f);

            // MoveTowards reaches the end point exactly, whose y is groundY, so the loop always
            // ends. It keeps moving the transform even if the meteor was deactivated during the
            // fall.
            while (listMeteor[meteorID].position.y > groundY)
            {
                listMeteor[meteorID].position = Vector3.MoveTowards(listMeteor[meteorID].position, end, speed * Time.deltaTime); ;

                yield return null;

            }

            // The effects only play if the meteor is still active and has landed to the right of 8
            // units left of the camera.
            if (listMeteor[meteorID].gameObject.activeSelf && listMeteor[meteorID].position.x > cameraTrans.position.x - 8)
            {
                listGroundFx[meteorID].transform.position = listMeteor[meteorID].position;

                listGroundFx[meteorID].Play();

                camFollow.ShakeOnHit();
                SoundManager.Vibrate();
                MakeMeteorExplosionSound();
            }
            listMeteor[meteorID].gameObject.SetActive(false);
        }

        /// <summary>
        /// Places and plays the explosion effect at the meteor's current position, using the same
        /// index as the meteor.
        /// </summary>
        public void PresentExploseFX(int meteorID)
        {
            listExploseFx[meteorID].transform.position = listMeteor[meteorID].position;
            listExploseFx[meteorID].Play();
            MakeMeteorExplosionSound();
        }
        public void MakeMeteorExplosionSound()
        {
            if (!SoundManager.soundOn)
                return;
            // The first source that is not playing gets used. If every source is busy, no sound
            // plays.
            for (int i = 0; i < listExplosionSound.Count; i++)
            {
                if (!listExplosionSound[i].isPlaying)
                {
                    listExplosionSound[i].Play();
                    break;
                }
            }
        }
    }
}
