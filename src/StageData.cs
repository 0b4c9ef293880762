/*
 * Stage settings stored as a ScriptableObject asset. Each stage lists sub-stages with a length,
 * enemy and sword trap ranges, enemy entries, pickup rates and javelin trigger ranges, plus a
 * speedUp value and boss IDs.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// System.Serializable lets Unity save RangeValue and SubStage inside a StageData asset.
/// </summary>
[System.Serializable]
public struct RangeValue
{
    public int fromValue;
    public int toValue;

    public RangeValue(int from, int to)
    {
        fromValue = from;
        toValue = to;
    }
}

[System.Serializable]
public class SubStage
{
    public int lengthOfSubStage;
    public RangeValue enemyRange;
    /// <summary>
    /// Holds 0 and 1 unless the asset sets other values.
    /// </summary>
    public RangeValue swordTrapRange = new RangeValue(0, 1);
    public List<EnemyUnitRate> enemy;
    public int magnetRate = 5;
    public int plusHealthRate = 5;
    public int staminaRate = 1;
    public int dualGoldRate = 5;
    public int packGoldRate = 5;
    public int headStoneRate = 1;
    public int dogBoneRate = 1;
    public int hotdogRate = 1;
    public int fireTailRate = 1;
    public int iceStoneRate = 1;
    public int goldRate = 5;
    public List<RangeValue> listJavelinTrigger;
}

public class StageData : ScriptableObject
{
    public List<SubStage> listSubStage;
    public float speedUp = 1f;
    public List<int> listBossID = new List<int>();
}
