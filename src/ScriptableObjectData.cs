using System.Collections.Generic;
using Inventory;
using SpinWheel.Model;
using UnityEngine;

/// <summary>
/// The game's data assets, each loaded from Resources on first use, and what the menu hands to the
/// next run.
/// </summary>
public static class ScriptableObjectData
{
    private static ManualPowerUpData manualPowerUpData;
    private static SpinRewardData spineRewardData;
    private static ManualMainQuest manualMainQuest;
    private static ManualDailyQuest manualDailyQuest;
    private static DailyReward dailyReward;
    private static CharacterAvatar characterAvatar;

    public static ManualPowerUpData ManualPowerUpData
    {
        get { return Load(ref manualPowerUpData, "Manual Power Up Data"); }
    }

    /// <summary>
    /// The same database as InventoryManager.ItemDatabase.
    /// </summary>
    public static ItemDatabase ItemDatabase
    {
        get { return InventoryManager.ItemDatabase; }
    }

    public static SpinRewardData SpineRewardData
    {
        get { return Load(ref spineRewardData, "Spin Reward Data"); }
    }

    public static ManualMainQuest ManualMainQuest
    {
        get { return Load(ref manualMainQuest, "Manual Main Quest"); }
    }

    public static ManualDailyQuest ManualDailyQuest
    {
        get { return Load(ref manualDailyQuest, "Manual Daily Quest"); }
    }

    public static DailyReward DailyReward
    {
        get { return Load(ref dailyReward, "Daily Reward"); }
    }

    public static CharacterAvatar CharacterAvatar
    {
        get { return Load(ref characterAvatar, "Character Avatar"); }
    }

    private static T Load<T>(ref T asset, string path) where T : Object
    {
        if (asset == null)
        {
            asset = Common.Utilities.Utilities.LoadScriptableObject<T>(path);
        }

        return asset;
    }

    /// <summary>
    /// What the menu chose for the next run.
    /// </summary>
    public static class GameplayConstructor
    {
        public const int VideoGoldReward = 500;
        public const int VideoStaminaReward = 3;

        public static int HeroID;
        /// <summary>
        /// -1 means no pet.
        /// </summary>
        public static int PetID = -1;
        public static GameMode GameMode;
        /// <summary>
        /// Menu visits counted by RateAsker while the game is not rated.
        /// </summary>
        public static int GameCounter;

        public static void ClearData()
        {
            HeroID = 0;
            PetID = -1;
            GameMode = GameMode.NORMAL;
            GameCounter = 0;
        }
    }

    /// <summary>
    /// The hero's stats for the next run. The hero, pet and power-up screens add their shares onto
    /// freshly reset values; SetFinalSkillIndex then applies the cooldown and duration factors.
    /// </summary>
    public static class MainCharacterData
    {
        public static int Health;
        /// <summary>
        /// Extra gold as a fraction of the gold collected: 0.1 adds 10%.
        /// </summary>
        public static float GoldBonusFactor;
        public static float ReduceCoolDownFactor;
        public static float IncreaseDurationFactor;
        public static List<ScoreSourceBonus> listScoreSourceBonus = new List<ScoreSourceBonus>();
        /// <summary>
        /// One entry per hero skill slot; slot 0 is the base attack.
        /// </summary>
        public static SkillIndex[] ListSkill = NewListSkill();

        /// <summary>
        /// Sum of the score bonuses in listScoreSourceBonus.
        /// </summary>
        public static float ScoreBonusFactor
        {
            get
            {
                float sum = 0;
                foreach (ScoreSourceBonus bonus in listScoreSourceBonus) sum += bonus.bonusFactor;
                return sum;
            }
        }

        public static void ResetData()
        {
            Health = 0;
            GoldBonusFactor = 0;
            ReduceCoolDownFactor = 0;
            IncreaseDurationFactor = 0;
            listScoreSourceBonus.Clear();
            ListSkill = NewListSkill();
        }

        public static void AddScoreSourceBonus(string sourceName, float bonusFactor)
        {
            listScoreSourceBonus.Add(new ScoreSourceBonus { sourceName = sourceName, bonusFactor = bonusFactor });
        }

        /// <summary>
        /// Shortens each cooldown by ReduceCoolDownFactor and lengthens each duration by
        /// IncreaseDurationFactor: 0.1 gives 10% each.
        /// </summary>
        public static void SetFinalSkillIndex()
        {
            foreach (SkillIndex skill in ListSkill)
            {
                skill.Cooldown *= 1f - ReduceCoolDownFactor;
                skill.Duration *= 1f + IncreaseDurationFactor;
            }
        }

        private static SkillIndex[] NewListSkill()
        {
            return new[] { new SkillIndex(), new SkillIndex(), new SkillIndex(), new SkillIndex() };
        }

        public class SkillIndex
        {
            public float Duration;
            public float Cooldown;
        }

        public class ScoreSourceBonus
        {
            public string sourceName;
            public float bonusFactor;
        }
    }
}

// The popup manager imports this namespace; nothing in it is used.
namespace Assets.Scripts.ScriptableObjectData { }
