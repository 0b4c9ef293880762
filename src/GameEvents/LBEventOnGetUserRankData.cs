/*
 * Event struct carrying one LBPlayerData record for the current user's leaderboard rank.
 */
using LeaderBoardSystem.Models;

namespace GameEvents
{
    public struct LBEventOnGetUserRankData
    {
        public LBPlayerData playerRankData;

        public LBEventOnGetUserRankData(LBPlayerData playerRankData)
        {
            this.playerRankData = playerRankData;
        }
    }
}
