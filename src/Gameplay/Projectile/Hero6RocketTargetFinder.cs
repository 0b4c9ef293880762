/*
 * Reports the body centre of each impactable collider that enters this trigger through
 * onTargetFound. SetActive switches the whole finder object on or off.
 */
using Gameplay.Combat;
using System;
using UnityEngine;

namespace Gameplay.Projectile
{
    public class Hero6RocketTargetFinder : MonoBehaviour
    {
        public Action<Transform> onTargetFound;

        private void OnTriggerEnter2D(Collider2D col)
        {
            var imp = DefinedImpactableObject.GetImpactableObject(col);
            if (imp != null)
            {
                // The action is invoked directly, so a subscriber must be attached before any
                // trigger fires. Hero6RocketProjectile attaches one in its Awake.
                onTargetFound(imp.Body.BodyCenter);
            }
        }

        public void SetActive(bool isActive)
        {
            gameObject.SetActive(isActive);
        }
    }
}
