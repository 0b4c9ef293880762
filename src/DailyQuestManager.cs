using System;
using System.Collections.Generic;
using Common.Utilities;
using UnityEngine;

/// <summary>
/// Keeps the day's daily quests (ManualDailyQuest, in order) and the progress of the current one,
/// saved in "/DailyQuest.dat". Loading it or RefreshDailyQuest on a new calendar day starts again
/// from the first quest.
/// </summary>
public class DailyQuestManager : MonoBehaviour
{
    private const string DATA_PATH = "/DailyQuest.dat";
    private const string QUEST_DAY_KEY = "DailyQuestDay";

    private DailyQuestData dailyQuestData;

    public DailyQuestData DailyQuestData
    {
        get
        {
            if (dailyQuestData == null)
            {
                dailyQuestData = SaveLoadDataFileHeler.LoadPlayerResourceFromFile<DailyQuestData>(DATA_PATH) ?? new DailyQuestData();
                RefreshDailyQuest(DateTime.Now);
            }

            return dailyQuestData;
        }
    }

    public int CurrentProgress
    {
        get { return DailyQuestData.CurrentProgress; }
    }

    /// <summary>
    /// Restarts the quests when now is on another day than the last start.
    /// </summary>
    public void RefreshDailyQuest(DateTime now)
    {
        string today = now.Date.Ticks.ToString();
        if (DailyQuestData.listDailyQuest != null && PlayerPrefs.GetString(QUEST_DAY_KEY) == today)
        {
            return;
        }

        dailyQuestData.listDailyQuest = new List<DailyQuestUnit>(ScriptableObjectData.ManualDailyQuest.listDailyQuest);
        dailyQuestData.CurrentDailyQuestID = 0;
        dailyQuestData.CurrentProgress = 0;
        PlayerPrefs.SetString(QUEST_DAY_KEY, today);
        Save();
    }

    /// <summary>
    /// Counts value toward the current quest when it is of that kind: a best for the one-game
    /// quests, a sum for the others.
    /// </summary>
    public void ReportData(EDailyQuest eDailyQuest, int value)
    {
        if (DailyQuestData.CurrentDailyQuestID >= dailyQuestData.listDailyQuest.Count
            || dailyQuestData.listDailyQuest[dailyQuestData.CurrentDailyQuestID].eDailyQuest != eDailyQuest)
        {
            return;
        }

        if (eDailyQuest == EDailyQuest.KILLAGAME || eDailyQuest == EDailyQuest.RUNAGAME)
        {
            dailyQuestData.CurrentProgress = Math.Max(dailyQuestData.CurrentProgress, value);
        }
        else
        {
            dailyQuestData.CurrentProgress += value;
        }

        Save();
    }

    public void NextToDailyQuest()
    {
        DailyQuestData.CurrentDailyQuestID += 1;
        dailyQuestData.CurrentProgress = 0;
        Save();
    }

    private void Save()
    {
        SaveLoadDataFileHeler.SaveDataToFile(dailyQuestData, DATA_PATH);
    }
}

public enum EDailyQuest
{
    KILLADAY,
    KILLAGAME,
    KILLBOSS,
    RUNAGAME,
    USEPOWERUP,
    USESAVEME
}

/// <summary>
/// One daily quest: what to do, how much, and its rewards (gold, then stamina).
/// </summary>
[Serializable]
public class DailyQuestUnit
{
    public EDailyQuest eDailyQuest;
    public int dailyQuestTarget;
    public List<QuestReward> listReward;
}
