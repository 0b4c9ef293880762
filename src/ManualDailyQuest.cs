using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The daily quests, played in list order each day; reward 0 is gold and reward 1 stamina.
/// </summary>
public class ManualDailyQuest : ScriptableObject
{
    public List<DailyQuestUnit> listDailyQuest;
}
