using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Login reward of each day of the week.
/// </summary>
public class DailyReward : ScriptableObject
{
    public List<DailyRewardUnit> listReward;
}

[Serializable]
public class DailyRewardUnit
{
    public AssetId assetId;
    public int value;
}
