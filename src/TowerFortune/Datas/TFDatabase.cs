using System;
using System.Collections.Generic;
using Inventory;
using UnityEngine;

namespace TowerFortune.Datas
{
    /// <summary>
    /// Tower Fortune table. FloorRewardList is indexed by the floor number, so entry 0 is never
    /// dealt and a run plays floors 1 to NumberFloor - 1.
    /// </summary>
    public class TFDatabase : ScriptableObject
    {
        [SerializeField] private List<TFFloorReward> floorRewardList;
        [SerializeField] private int rewardPerRow;
        [SerializeField] private int timeToReset;
        [SerializeField] private int numberFloor;
        [SerializeField] private Item resourceToReset;
        [SerializeField] private Item resourceToPlayOn;

        public List<TFFloorReward> FloorRewardList { get { return floorRewardList; } }
        public int RewardPerRow { get { return rewardPerRow; } }
        /// <summary>
        /// Cooldown in hours.
        /// </summary>
        public int TimeToReset { get { return timeToReset; } }
        public int NumberFloor { get { return numberFloor; } }
        public Item ResourceToReset { get { return resourceToReset; } }
        public Item ResourceToPlayOn { get { return resourceToPlayOn; } }
    }

    [Serializable]
    public class TFFloorReward
    {
        [SerializeField] private List<Item> rewardList;

        public List<Item> RewardList { get { return rewardList; } }
    }
}

// TFManager, TFCanvas and TFCardUi import this namespace; nothing in it is used.
namespace Support
{
}

// TFLosePanel imports this namespace; nothing in it is used.
namespace ActorSpace
{
}
