/*
 * A stat component for traps with no health: any damage, whatever its amount, raises onBroke at
 * once. onBroke starts as an empty delegate, so it can be invoked before anything subscribes. The
 * health methods and lifecycle hooks do nothing.
 */
#region

using System;
using Gameplay.Character;
using UnityEngine;
using IComponent = Gameplay.Character.IComponent;
using IStatComponent = Gameplay.Character.IStatComponent;

#endregion

namespace Gameplay {
    public class TrapStat : MonoBehaviour, IStatComponent {
        public Action onBroke = () => { };

        public void InitComponent(ICharacter character) {
        }

        public void OnAwakeComponent() {
        }

        public void OnEnableComponent() {
        }

        public void OnStartComponent() {
        }

        public void OnGameStateChanged(GameState gameState) {
        }

        public bool CanBeHit { get; set; }
        public void GetDamaged(int damage) {
            onBroke();
        }

        public void SetHealth(int health) {
        }

        public void GetHealth(int heal) {
        }

        public Action OnRunOutOfHealth { get; set; }
        public Action OnGetDamaged { get; set; }
    }
}
