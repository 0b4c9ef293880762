using UnityEngine;

/// <summary>
/// A hero's data asset: its name and the stats a fresh save starts it with.
/// </summary>
public class CharacterInitialization : ScriptableObject
{
    public string HeroName;
    public int Health;
    public float ScoreBonus;
    public float GoldBonus;
}
