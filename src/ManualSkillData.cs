using System;
using UnityEngine;

/// <summary>
/// One hero skill: its icon, name key and the values of each level, level 1 first.
/// </summary>
public class ManualSkillData : ScriptableObject
{
    public Sprite spriteSkill;
    public string SkillName;
    public SkillLevel[] SkillDataLevel;
}

[Serializable]
public class SkillLevel
{
    public float Duration;
    public float Cooldown;
    /// <summary>
    /// Gold to upgrade from this level to the next.
    /// </summary>
    public int Price;
}
