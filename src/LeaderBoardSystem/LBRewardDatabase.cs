/*
 * Asset holding the reward tiers that LBManager loads; the getter hands out the result of
 * DeepClone on the list rather than the field itself.
 */
using System.Collections.Generic;
using Common.Utilities;
using UnityEngine;

namespace LeaderBoardSystem
{
    [CreateAssetMenu(fileName = "Leaderboard Reward Data", menuName = "Leaderboard Reward Data")]
    public class LBRewardDatabase : ScriptableObject
    {
        [SerializeField] private List<LBRewardData> rewardList;

        public List<LBRewardData> RewardList
        {
            get {return (List<LBRewardData>) rewardList.DeepClone();}
            set { rewardList = value; }
        }
      
    }
}
