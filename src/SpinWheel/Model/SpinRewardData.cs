/*
 * Serializable data for the spin wheel: an asset holding weighted reward groups and a free-chip
 * delay.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

namespace SpinWheel.Model
{
    /// <summary>
    /// An asset that holds the reward groups and the delay value, exposed read-only.
    /// </summary>
    public class SpinRewardData : ScriptableObject
    {
        [SerializeField]
        private int delayForFreeChip;
        [SerializeField]
        private List<SpinRewardGroup> spineRewards;

        public List<SpinRewardGroup> SpineRewards { get { return spineRewards; } }

        public int DelayForFreeChip { get { return delayForFreeChip; } }
    }

    /// <summary>
    /// One weighted entry on the wheel: a rate paired with the items it awards.
    /// </summary>
    [System.Serializable]
    public class SpinRewardGroup
    {
        [SerializeField] private float rate;
        [SerializeField] private List<SpinRewardItem> rewardGroup;

        public float Rate { get { return rate; } }
        public List<SpinRewardItem> RewardGroup { get { return rewardGroup; } }
    }
    /// <summary>
    /// A single chosen item paired with a rate, both settable after creation.
    /// </summary>
    [System.Serializable]
    public class SelectedSpinReward
    {
        [SerializeField]
        private float rate;
        [SerializeField]
        private SpinRewardItem rewardItem;
        
        public float Rate { get { return rate; } set { rate = value; } }
        public SpinRewardItem RewardItem { get { return rewardItem; } set { rewardItem = value; } }
    }
}
