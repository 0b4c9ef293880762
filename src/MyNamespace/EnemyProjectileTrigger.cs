/*
 * Fires a pooled EnemyProjectile at the player from the fire point, taking the object from the
 * shared pool for the configured item.
 */
using UnityEngine;
using Common.Pooling;
using Gameplay.Combat;

namespace MyNamespace
{
    public class EnemyProjectileTrigger : MonoBehaviour
    {
        [SerializeField]
        private ObjectPoolItem projectileItem;

        [SerializeField]
        private Transform firePosition;

        public void FireProjectile()
        {
            GameObject projectile = GetAProjectile();
            // A null result from the pool means no shot; the pooled prefab must carry
            // EnemyProjectile for the call below.
            if(projectile != null)
            {
                EnemyProjectile poolProjectile = projectile.GetComponent<EnemyProjectile>();
                poolProjectile.FireOnPlayer(firePosition.position);
            }
            
        }

        private GameObject GetAProjectile()
        {
            return ObjectPooler.Instance.GetPooledObject(projectileItem);
        }

    }
}
