using UnityEngine;

namespace Gameplay
{
    /// <summary>
    /// A pooled blade or wave that a skill places and fires: it flies along moveRotation at speed
    /// and hides itself once it is off screen. Its damage comes from the SkillImpacter on it.
    /// </summary>
    public class MultiSwordBullet : MoveRotation
    {
        private Transform cameraTrans;

        /// <summary>
        /// Called by the owning skill in its Awake: the bullet leaves the hero so it flies in world
        /// space, and waits hidden in the pool.
        /// </summary>
        public void InitBullet()
        {
            trans = transform;
            cameraTrans = ComponentCacher.CameraTrans;
            trans.parent = null;
            gameObject.SetActive(false);
        }

        protected override void Update()
        {
            base.Update();
            Vector3 fromCamera = trans.position - cameraTrans.position;
            if (Mathf.Abs(fromCamera.x) > ComponentCacher.outScreenOffset ||
                Mathf.Abs(fromCamera.y) > ComponentCacher.outScreenOffset)
            {
                gameObject.SetActive(false);
            }
        }

        public void SetPosition(Vector3 position)
        {
            trans.position = position;
        }

        public void SetMoveRotation(Vector3 direction)
        {
            moveRotation = new Vector3(direction.x, direction.y, 0).normalized;
        }

        /// <summary>
        /// Flies on away from source, through where the bullet now is.
        /// </summary>
        public void SetMoveFrom(Vector3 source)
        {
            SetMoveRotation(trans.position - source);
        }

        public void ActivateGameObject()
        {
            gameObject.SetActive(true);
        }

        public bool IsObjectActive()
        {
            return gameObject.activeSelf;
        }
    }
}
