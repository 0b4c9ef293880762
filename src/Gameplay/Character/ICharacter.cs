using System;
using Gameplay.Combat;
using UnityEngine;

namespace Gameplay.Character
{
    /// <summary>
    /// A character is something that can be hit: it is its own impactable object.
    /// </summary>
    public interface ICharacter : IImpactableObject
    {
    }

    /// <summary>
    /// A part of a character, run by the character in its lifecycle order.
    /// </summary>
    public interface IComponent
    {
        void InitComponent(ICharacter character);
        void OnAwakeComponent();
        void OnEnableComponent();
        void OnGameStateChanged(GameState gameState);
    }

    public interface IBodyComponent : IComponent
    {
        Transform BodyPivot { get; }
        Transform BodyCenter { get; }
        BoxCollider2D SoftBody { get; }
        void EnableSoftBody(bool isEnable);
    }

    public interface IStatComponent : IComponent
    {
        bool CanBeHit { get; set; }
        void GetDamaged(int damage);
        void SetHealth(int health);
        void GetHealth(int heal);
        Action OnRunOutOfHealth { get; set; }
        Action OnGetDamaged { get; set; }
    }
}
