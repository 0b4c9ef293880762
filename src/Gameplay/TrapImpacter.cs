/*
 * Deals a fixed damage amount to the impactable object that owns a collider entering this trigger.
 * Colliders not registered with DefinedImpactableObject, and objects without a stat component, are
 * ignored.
 */
#region

using UnityEngine;
using Gameplay.Combat;

#endregion

namespace Gameplay {
    public class TrapImpacter : MonoBehaviour {
        [SerializeField] private int                damage = 10;

        private void OnTriggerEnter2D(Collider2D col) {
            var impactableObject = DefinedImpactableObject.GetImpactableObject(col);
            if (impactableObject != null && impactableObject.Stat != null)
                impactableObject.Stat.GetDamaged(damage);
        }

        public void SetActive(bool isActive) {
            gameObject.SetActive(isActive);
        }
    }
}
