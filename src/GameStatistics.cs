/*
 * Serializable per-player statistics: per-run and lifetime counters, unlock counts, login and
 * reward timestamps, and analytics checkpoint flags. The global alias lets other files use the
 * name GameplayStatistics for this class. GetData maps a main-quest kind to the counter that quest
 * tracks. UpdatePassStage2 adds to a stage count, sends each analytics checkpoint once when its
 * threshold is crossed, and then saves. Most setters only store the value, but CharacterUnlocked
 * also saves right away.
 */
global using GameplayStatistics = GameStatistics;
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using UnityEngine;


[Serializable]
public class GameStatistics
{
    private int highScore;
    private int theLastScore;
    private int highStage;
    private int enemyKilledAGame;
    private int totalEnemyKilled;
    private int bossKilled;
    private int distanceRunAGame;
    private int totalDistanceRun;
    private int saveMeUsed;
    private int powerUpUsed;
    private int petMaxUpgraded;
    private int characterMaxUpgraded;
    /// <summary>
    /// Starts at 1, so a new profile counts one character as unlocked before any unlock happens.
    /// </summary>
    private int characterUnlocked = 1;
    private int petUnlocked;
    /// <summary>
    /// OptionalField lets saves written before this field existed still load.
    /// </summary>
    [OptionalField]
    private int mainMenuReturnCounter;

    private DateTime lastLogin;

    [OptionalField]
    private DateTime lastTimeSpinReward;
    [SerializeField]
    [OptionalField]
    private DateTime serverTimeStamp;

    [SerializeField] [OptionalField] private int currentLoginReward;

    [SerializeField] [OptionalField] private int currentClaimedLoginReward;

    [SerializeField]
    [OptionalField]
    private int totalPassStage2;

    /// <summary>
    /// Each checkpoint flag records that its analytics event has already been sent, so
    /// UpdatePassStage2 never sends it twice.
    /// </summary>
    [SerializeField]
    [OptionalField]
    private bool isCheckHalfHour;
    [SerializeField]
    [OptionalField]
    private bool isCheck3Hour;
    [SerializeField]
    [OptionalField]
    private bool isCheck6Hour;


    public GameStatistics()
    {
        // new DateTime() equals DateTime.MinValue, so each timestamp starts at the earliest
        // representable value until it is set.
        lastLogin = new DateTime();
        lastTimeSpinReward = new DateTime();
        serverTimeStamp = new DateTime();
        // Starts at -1, one below the 0 that currentLoginReward starts at.
        currentClaimedLoginReward = -1;
    }

    public int EnemyKilledAGame { get { return enemyKilledAGame; } set { enemyKilledAGame = value; } }
    public int TotalEnemyKilled { get { return totalEnemyKilled; } set { totalEnemyKilled = value; } }
    public int BossKilled { get { return bossKilled; } set { bossKilled = value; } }
    public int DistanceRunAGame { get { return distanceRunAGame; } set { distanceRunAGame = value; } }
    public int TotalDistanceRun { get { return totalDistanceRun; } set { totalDistanceRun = value; } }
    public int SaveMeUsed { get { return saveMeUsed; } set { saveMeUsed = value; } }
    public int PowerUpUsed { get { return powerUpUsed; } set { powerUpUsed = value; } }
    public int PetMaxUpgraded { get { return petMaxUpgraded; } set { petMaxUpgraded = value; } }
    public int CharacterMaxUpgraded { get { return characterMaxUpgraded; } set { characterMaxUpgraded = value; } }
    public int PetUnlocked { get { return petUnlocked; } set { petUnlocked = value; } }
    public int HighScore { get { return highScore; } set { highScore = value; } }
    /// <summary>
    /// Unlike the other setters, this one saves statistics immediately on every assignment.
    /// </summary>
    public int CharacterUnlocked { get { return characterUnlocked; } set { characterUnlocked = value; GameInit.Instance.GameDataManager.SaveGameStatisticsData(); } }
    public DateTime LastLogin { get { return lastLogin; } set { lastLogin = value; } }
    public int TheLastScore { get { return theLastScore; } set { theLastScore = value; } }
    public int HighStage { get { return highStage; } set { highStage = value; } }
    public int MainMenuReturnCounter { get { return mainMenuReturnCounter; } set { mainMenuReturnCounter = value; } }

    public DateTime ServerTimeStamp { get { return serverTimeStamp; } set { serverTimeStamp = value; } }

    public int CurrentLoginReward { get { return currentLoginReward; } set { currentLoginReward = value; } }

    public DateTime LastTimeSpinReward { get { return lastTimeSpinReward; } set { lastTimeSpinReward = value; } }

    public int CurrentClaimedLoginReward { get { return currentClaimedLoginReward; } set { currentClaimedLoginReward = value; } }

    /// <summary>
    /// Static, so all instances share one value and it is not one of each object's instance fields.
    /// </summary>
    public static int dayPerWeek = 7;

    /// <summary>
    /// Per-game kinds read the counter for the latest run and total kinds read the lifetime
    /// counters; any EMainQuest kind not listed here falls through to return 0.
    /// </summary>
    public int GetData(EMainQuest eMainQuest)
    {
        switch (eMainQuest)
        {
            case EMainQuest.DISTANCEAGAME:
                return DistanceRunAGame;
            case EMainQuest.TOTALDISTANCE:
                return TotalDistanceRun;
            case EMainQuest.KILLAGAME:
                return EnemyKilledAGame;
            case EMainQuest.TOTALKILL:
                return TotalEnemyKilled;
            case EMainQuest.UNLOCKCHARACTER:
                return CharacterUnlocked;
            case EMainQuest.UNLOCKPET:
                return PetUnlocked;
            case EMainQuest.UPGRADEPETMAX:
                return PetMaxUpgraded;
            case EMainQuest.KILLBOSS:
                return BossKilled;
        }
        return 0;
    }

    /// <summary>
    /// Adds count to the running total and checks the thresholds 10, 60 and 120 independently, so
    /// one large step can fire several of them. Example: a total of 9 plus a count of 52 gives 61,
    /// which sends the half-hour and 3-hour events in the same call but not the 6-hour one. Each
    /// event goes to both AppsFlyer and AnalyticsManager, and the data is saved even when no
    /// threshold is crossed.
    /// </summary>
    public void UpdatePassStage2(int count = 1)
    {
        totalPassStage2 += count;
        if (!isCheckHalfHour && totalPassStage2 >= 10)
        {
            AppsFlyer.trackRichEvent("check_halfhour", new Dictionary<string, string>());
            AnalyticsManager.LogCheckPointEvent("check_halfhour");
            isCheckHalfHour = true;
        }

        if (!isCheck3Hour && totalPassStage2 >= 60)
        {
            AppsFlyer.trackRichEvent("check_3hour", new Dictionary<string, string>());
            AnalyticsManager.LogCheckPointEvent("check_3hour");
            isCheck3Hour = true;
        }

        if (!isCheck6Hour && totalPassStage2 >= 120)
        {
            AppsFlyer.trackRichEvent("check_6hour", new Dictionary<string, string>());
            AnalyticsManager.LogCheckPointEvent("check_6hour");
            isCheck6Hour = true;
        }

        GameInit.Instance.GameDataManager.SaveGameStatisticsData();
    }
}
