/*
 * Reports enemy hits on the player: MakeDamage raises the static hitPlayer event with this enemy's
 * eDamage, and does nothing when no one is listening.
 */
using UnityEngine;
using Gameplay.Character;

namespace Gameplay
{
    public class EnemyAttacker : MonoBehaviour
    {

        [SerializeField]
        private int eDamage = 1;

        

        public static event HitPlayer hitPlayer;

        public void MakeDamage()
        {
            if(hitPlayer != null)
            {
                hitPlayer(eDamage);
            }
        }

        public delegate void HitPlayer(int eDamage);

        
    }
}
