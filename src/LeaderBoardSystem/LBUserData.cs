/*
 * Saved leaderboard state: two cached rank pages, the player's own entry and the times that drive
 * the daily reset. SaveableClass is an empty serializable base.
 */
using System;
using System.Collections.Generic;
using LeaderBoardSystem.Models;

[Serializable]
public class SaveableClass
{
    
}

namespace LeaderBoardSystem
{
    [Serializable]
    public class LBUserData : SaveableClass
    {
        public List<LBPlayerData>[] playerRankDataPages;
        public LBPlayerData userRankData;
        public long RecordTime;
        public long NextTimeReset;
        public bool IsGetReward;

        public LBUserData()
        {
            playerRankDataPages = new [] {new List<LBPlayerData>(), new List<LBPlayerData>()};
            // Today's midnight has already passed when this runs, so the first reset check on
            // fresh data resets at once.
            NextTimeReset = System.DateTime.Today.Ticks;
            IsGetReward = false;
            // LBManager's login handler and score push treat rank -1 with an empty Id as fresh
            // data, which leads to a stored score of 1 on first login.
            userRankData = new LBPlayerData(){Rank = -1, Id = string.Empty, Name = "玩家1"};
        }
        
        // for testing only
        public void CreateTestData()
        {
            playerRankDataPages = new []
            {
                new List<LBPlayerData>(),
                new List<LBPlayerData>()
            };

            for (int i = 0; i < 25; i++)
            {
                var dataList = playerRankDataPages[0];

                var playerData = new LBPlayerData();

                playerData.Id = "Id" + i;
                playerData.Name = "Test " + i;
                playerData.Score = UnityEngine.Random.Range(123, 23123);

                dataList.Add(playerData);
            }
        }
    }
}
