using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// One pet: its summon price (gold for pet 0, its material for the others), the abilities and
/// upgrade price of each level, level 1 first, and the abilities it has at every level.
/// </summary>
public class ManualPetData : ScriptableObject
{
    public string PetName;
    public int MaxLevelPet;
    public int SummonPrice;
    public PetLevel[] PetAbilityLevel;
    public List<PetAbility> ListSpecialAbility;
}

[Serializable]
public class PetLevel
{
    /// <summary>
    /// Gold to upgrade from this level to the next.
    /// </summary>
    public int Price;
    public List<PetAbility> ListPetAbility;
}

[Serializable]
public class PetAbility
{
    public EPetAbility EPetAbility;
    /// <summary>
    /// A fraction for the bonus, cooldown and duration factors (0.1 is 10%), a count for health.
    /// </summary>
    public float BonusValue;
}

public enum EPetAbility
{
    BONUS_GOLD,
    BONUS_SCORE,
    BONUS_HEALTH,
    REDUCECOOLDOWN,
    INCREASEDURATION,
    FIREATTACK,
    ICEATTACK,
    MAGNET
}
