/*
 * Deals its damage to the registered character that owns the collider it touches, then raises
 * onImpact. Damage comes from the inspector or from SetDamage.
 */
using UnityEngine;

namespace Gameplay.Combat
{
    public class SkillImpacter : MonoBehaviour
    {
        [SerializeField] protected int damage;
        public System.Action onImpact = () => { };

        public void SetDamage(int damage)
        {
            this.damage = damage;
        }

        // When hit another mask -> not accept - player only touch the mask of hitbox
        protected virtual void OnTriggerEnter2D(Collider2D col)
        {
            // A collider not registered in DefinedImpactableObject returns null and takes no
            // damage.
            var objImpactable = DefinedImpactableObject.GetImpactableObject(col);
            if (objImpactable != null && objImpactable.Stat != null)
            {
                objImpactable.Stat.GetDamaged(damage);
            }

            // Fires on every trigger entry, whether or not anything was damaged.
            if (onImpact != null) onImpact();
        }

        public void SetActive(bool isActive)
        {
            gameObject.SetActive(isActive);
        }
    }

}
