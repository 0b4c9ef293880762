/*
 * Serializable record of the current daily quest ID and its progress, both starting at 0, kept
 * alongside a public list of daily quest units.
 */
using System;
using System.Collections.Generic;

[Serializable]
public class DailyQuestData
{
    private int currentDailyQuestID;
    private int currentProgress;
    public List<DailyQuestUnit> listDailyQuest;

    public DailyQuestData()
    {
        currentDailyQuestID = 0;
        currentProgress = 0;
    }

    public int CurrentDailyQuestID
    {
        get { return currentDailyQuestID; }
        set { currentDailyQuestID = value; }
    }

    public int CurrentProgress
    {
        get { return currentProgress; }
        set { currentProgress = value; }
    }
}
