/*
 * Describes one reward tier as a rank range and an item list; LBManager picks a tier by rank and
 * claims it into the inventory.
 */
using System;
using System.Collections.Generic;
using Common.Utilities;
using Inventory;
using UnityEngine;

namespace LeaderBoardSystem
{
    [Serializable]
    public class LBRewardData : IReward
    {
        [SerializeField] private int[] rankRange;
        [SerializeField] private List<Item> itemList;

        public int[] RankRange
        {
            get { return rankRange; }
        }

        public List<Item> ItemList
        {
            get { return itemList; }
        }
        
        
        public void OnRewardClaimed()
        {
            Debug.Log("LBRewardData -> OnRewardClaimed");
             Singleton<InventoryManager>.Instance.AddResources(itemList, false);
        }

        /// <summary>
        /// Determines whether the specified rank is in the range of this instance.
        /// </summary>
        /// <param name="rank">Rank.</param>
        public bool IsRank(int rank)
        {
            // Equal bounds match that rank exactly, so {1, 1} matches only rank 1; otherwise the
            // range is half-open, so {4, 10} matches 4 to 9. The array needs at least two
            // elements.
            if (rankRange[1] == rankRange[0])
            {
                return rank == rankRange[0];
            }
            
            return rank >= rankRange[0] && rank < rankRange[1];
        }
    }
}
