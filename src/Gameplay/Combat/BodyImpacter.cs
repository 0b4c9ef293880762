namespace Gameplay.Combat
{
    using System;
    using UnityEngine;

    public class BodyImpacter : MonoBehaviour

    {
        /// <summary>
        /// Starts as an empty delegate so it can be invoked with no subscriber.
        /// </summary>
        public Action onImpacted = () => { };

        // When hit another mask -> not accept - player only touch the mask of hitbox
        protected virtual void OnTriggerEnter2D()
        {
            // Fires on any trigger entry; which layers can touch it decides what counts.
            onImpacted();
        }

        public void SetActive(bool isActive)
        {
            gameObject.SetActive(isActive);
        }
    }
}
