using Gameplay.Character;

namespace Gameplay.Combat
{
    /// <summary>
    /// What a hitbox finds behind a soft body: its character (null for traps), body and stat.
    /// </summary>
    public interface IImpactableObject
    {
        ICharacter CharacterComponents { get; }
        IBodyComponent Body { get; }
        IStatComponent Stat { get; }
    }
}
