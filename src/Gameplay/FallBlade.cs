/*
 * Moves one pooled blade each frame until it is below groundY, then shakes the camera, asks the
 * owning skill for a landing effect and turns its collider off 0.1 s later. FallDown places the
 * blade relative to the camera and activates it; OnEnable then starts a check that hides the blade
 * once the camera is more than 10 units past it. CacheComponent must run first, because Update,
 * FallDown and the check all use the references it stores.
 */
using UnityEngine;
using System.Collections;

namespace Gameplay
{
    public class FallBlade : MonoBehaviour
    {
        public float fallSpeed;
        public float groundY;

        private Transform trans;
        private Transform cameraTrans;
        private CamFollow camFollow;

        private BoxCollider2D box2D;

        private BigBladeFallSkill bigBladeSkill;
        public void CacheComponent(BigBladeFallSkill bigBladeSkill)
        {
            this.bigBladeSkill = bigBladeSkill;
            trans = transform;
            cameraTrans = ComponentCacher.CameraTrans;
            camFollow = ComponentCacher.Instance.CamFollow;

            box2D = GetComponent<BoxCollider2D>();

            trans.parent = null;
        }

        private void Update()
        {
            // Translate works in local space by default, so the object's rotation decides which
            // way the blade travels.
            trans.Translate(Vector3.right * fallSpeed * Time.deltaTime);
            if (trans.position.y < groundY)
            {
                camFollow.ShakeOnHit();
                bigBladeSkill.GenerateDirEffect(trans.position.x);
                Invoke("DeactiveBox2D", 0.1f);
                // Turning the component off stops Update, so each drop lands only once; the
                // collider stays on for 0.1 s after landing.
                enabled = false;
            }
        }

        void DeactiveBox2D()
        {
            box2D.enabled = false;
        }

        private void OnEnable()
        {
            StartCoroutine(DeactiveOnPassScreen());
        }

        IEnumerator DeactiveOnPassScreen()
        {
            // Checked every 0.3 s; the blade hides when its x is more than 10 units behind the
            // camera's x.
            while(trans.position.x > cameraTrans.position.x - 10f)
            {
                yield return new WaitForSeconds(0.3f);
            }
            gameObject.SetActive(false);
        }

        public void FallDown()
        {
            // Starts 3 units ahead of the camera and 5 units above it.
            trans.position = new Vector3(cameraTrans.position.x + 3f, cameraTrans.position.y + 5f, 0);
            // Random.Range on ints excludes the maximum, so this is 1 or 2.
            StickmanController.BladeNumber = Random.Range(1, 3);
            StickmanController.isStrikeHit = true;
            gameObject.SetActive(true);
            // Turns back on the Update and collider that the previous landing switched off.
            enabled = true;
            box2D.enabled = true;
        }
    }
}
