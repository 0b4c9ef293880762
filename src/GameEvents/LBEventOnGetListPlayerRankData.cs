/*
 * Event payload carrying a list of leaderboard player rows plus two flags: whether the player's
 * own row is among them, and a merge flag.
 */
using System.Collections.Generic;
using LeaderBoardSystem.Models;

namespace GameEvents
{
    public struct LBEventOnGetListPlayerRankData
    {
        public List<LBPlayerData> dataList;
        public bool isContainOwnUserData;
        public bool IsMerge;

        public LBEventOnGetListPlayerRankData(List<LBPlayerData> dataList, bool isContainOwnUserData, bool isMerge)
        {
            this.dataList = dataList;
            this.isContainOwnUserData = isContainOwnUserData;
            IsMerge = isMerge;
        }
    }
}
