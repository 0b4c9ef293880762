/*
 * Holds hit and death event lists and an empty, overridable Die.
 */
using UnityEngine;

using UnityEngine.Events;
namespace Gameplay
{
    public class EnemyHealth : MonoBehaviour
    {
        public UnityEvent[] ueHitEnemy, ueEnemyDie;

        public virtual void Die() { }
    }
}
