// Stand-in for the Google Play Games sign-in and leaderboard bridge (not rebuilt; compiled into the
// Game assembly). It signs in one local player, keeps the best score pushed to it (in PlayerPrefs, as
// the server would keep it) and answers the leaderboard requests from that score.
using Common.Utilities;
using GameEvents;
using LeaderBoardSystem;
using LeaderBoardSystem.Models;
using System.Collections.Generic;
using UniRx;
using UnityEngine;

namespace Publish
{
    public class AndroidGGLeaderboardManager : Singleton<AndroidGGLeaderboardManager>
    {
        private const string ScoreKey = "GGLeaderboardBestScore";
        private const string PlayerId = "local-player";
        private const string PlayerName = "Local Player";

        private void Awake()
        {
            MessageBroker.Default.Receive<LBEventPushUserScore>().Subscribe(OnPushScore).AddTo(this);
            MessageBroker.Default.Receive<LBEventRequestRankData>()
                .Subscribe(_ =>
                {
                    var board = Board();
                    MessageBroker.Default.Publish(new LBEventOnGetListPlayerRankData(board, board.Count > 0, false));
                })
                .AddTo(this);
            MessageBroker.Default.Receive<LBEventRequestUserRankData>()
                .Subscribe(_ => MessageBroker.Default.Publish(new LBEventOnGetUserRankData(Board().Find(p => p.Id == PlayerId))))
                .AddTo(this);
            MessageBroker.Default.Receive<LBShowLeaaderBoard>()
                .Subscribe(_ => Debug.Log("Google Play leaderboard screen: not available in this build"))
                .AddTo(this);
        }

        /// <summary>
        /// Warms LBManager first, so it hears this sign-in and every later score push, then signs
        /// the local player in.
        /// </summary>
        public void WarmUp()
        {
            Singleton<LBManager>.Instance.WarmUp();
            Debug.Log("Google Play sign-in stand-in: signed in " + PlayerName);
            MessageBroker.Default.Publish(new LBEventOnLoginGGsuccess(
                new LBPlayerData { Id = PlayerId, Name = PlayerName, AvatarUrl = string.Empty }));
        }

        private void OnPushScore(LBEventPushUserScore message)
        {
            if (message.score > BestScore())
            {
                PlayerPrefs.SetString(ScoreKey, message.score.ToString());
            }
        }

        private static long BestScore()
        {
            long score;
            return long.TryParse(PlayerPrefs.GetString(ScoreKey, "0"), out score) ? score : 0;
        }

        /// <summary>
        /// The board: only the local player signs in here, so it holds that player at rank 1 once a
        /// score has been pushed, and is empty before.
        /// </summary>
        private static List<LBPlayerData> Board()
        {
            var board = new List<LBPlayerData>();
            long score = BestScore();
            if (score > 0)
            {
                board.Add(new LBPlayerData { Id = PlayerId, Name = PlayerName, AvatarUrl = string.Empty, Rank = 1, Score = score });
            }

            return board;
        }
    }
}
