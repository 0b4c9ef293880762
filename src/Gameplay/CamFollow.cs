using UnityEngine;

namespace Gameplay
{
    /// <summary>
    /// Keeps the camera offsetX ahead of the hero on x at its own height; a hit shakes it up and
    /// down for a moment.
    /// </summary>
    public class CamFollow : MonoBehaviour
    {
        public float offsetX = 4f;
        public float shakeDuration = 0.2f;
        public float shakeStrength = 0.1f;

        private Transform trans;
        private float baseY;
        private float shakeTime;

        private void Awake()
        {
            trans = transform;
            baseY = trans.position.y;
        }

        private void LateUpdate()
        {
            float y = baseY;
            if (shakeTime > 0)
            {
                shakeTime -= Time.deltaTime;
                y += Time.frameCount % 2 == 0 ? shakeStrength : -shakeStrength;
            }

            trans.position = new Vector3(ComponentCacher.PlayerTrans.position.x + offsetX, y, trans.position.z);
        }

        public void ShakeOnHit()
        {
            shakeTime = shakeDuration;
        }
    }
}
