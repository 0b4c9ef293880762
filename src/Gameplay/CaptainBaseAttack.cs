/*
 * Player base attack that throws a pooled shield projectile rightward and plays a random sound.
 * Launch speed follows the player's current speed.
 */
using System.Collections.Generic;
using Gameplay.Projectile;
using UnityEngine;

namespace Gameplay
{
    public class CaptainBaseAttack : PlayerBaseAttack
    {
        [SerializeField] private GameObject shieldPrefab;
        [SerializeField] private Transform launchPos;
        [SerializeField] private float speedMultiplier = 2f;

        [SerializeField] private AudioSource[] sfxBaseAttack;

        /// <summary>
        /// Grows without limit; entries are reused once inactive in the hierarchy.
        /// </summary>
        private List<GameObject> shieldPool = new List<GameObject>();
        [SerializeField] private float timeLife = 0.3f;

        private void LaunchProjectile()
        {
            GameObject go = GetProjectile();
            if (go != null)
            {
                Gameplay.Projectile.Projectile projectile = go.GetComponent<Gameplay.Projectile.Projectile>();
                if (projectile != null)
                {
                    // Example: currentSpeed 6 and speedMultiplier 2 launch at 12 for timeLife 0.3
                    // seconds.
                    projectile.Launch(launchPos.position, Vector2.right, playerComponents.PlayerMovement.currentSpeed * speedMultiplier, timeLife);
                }
            }
        }

        public override void MakeDamage()
        {
            LaunchProjectile();
            PlayMainSound();
        }

        private GameObject GetProjectile()
        {
            // Returns the first inactive shield; a new one is made only when every pooled shield
            // is in use.
            for (int i = 0; i < shieldPool.Count; i++)
            {
                if (!shieldPool[i].activeInHierarchy)
                {
                    return shieldPool[i];
                }
            }

            GameObject pj = Instantiate(shieldPrefab);
            shieldPool.Add(pj);
            return pj;
        }

        protected override void PlayMainSound()
        {
            // The integer Range excludes its max, so any clip in the array can play.
            SoundManager.PlaySound(sfxBaseAttack[Random.Range(0, sfxBaseAttack.Length)]);
        }
    }
}
