using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Main quests in EMainQuest order, each with a row of targets that are claimed one after another.
/// </summary>
public class ManualMainQuest : ScriptableObject
{
    public List<MainQuest> listMainQuest;
}

[Serializable]
public class MainQuest
{
    /// <summary>
    /// The quest's title is the string of "{questName} word".
    /// </summary>
    public string questName;
    public EMainQuest eMainQuest;
    public List<QuestTargetAndReward> listQuestTargetAndReward;
}

[Serializable]
public class QuestTargetAndReward
{
    public int target;
    /// <summary>
    /// Reward 0 is paid as gold.
    /// </summary>
    public List<QuestReward> listReward;
}

[Serializable]
public class QuestReward
{
    public int rewardValue;
}
