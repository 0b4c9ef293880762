/*
 * Fires one bullet at the player: FireProjectile takes an object from the shared pool for the
 * configured item and launches its Enemy5Bullet from the fire point's current world position.
 */
using UnityEngine;
using Common.Pooling;

namespace Gameplay.Combat
{
    public class Enemy5Skill : MonoBehaviour
    {
        [SerializeField]
        private ObjectPoolItem projectileItem;

        [SerializeField]
        private Transform firePosition;

        public void FireProjectile()
        {
            GameObject projectile = GetAProjectile();
            // A null result from the pool skips the shot for this call.
            if (projectile != null)
            {
                Enemy5Bullet poolProjectile = projectile.GetComponent<Enemy5Bullet>();
                poolProjectile.FireOnPlayer(firePosition.position);
            }

        }

        private GameObject GetAProjectile()
        {
            return ObjectPooler.Instance.GetPooledObject(projectileItem);
        }

    }
}
