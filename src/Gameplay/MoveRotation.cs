using UnityEngine;

namespace Gameplay
{
    /// <summary>
    /// Moves the object along moveRotation at speed units a second.
    /// </summary>
    public class MoveRotation : MonoBehaviour
    {
        public Vector3 moveRotation = Vector3.left;
        public float speed = 1f;

        protected Transform trans;

        private void Awake()
        {
            trans = transform;
        }

        protected virtual void Update()
        {
            trans.Translate(moveRotation * speed * Time.deltaTime);
        }
    }
}
