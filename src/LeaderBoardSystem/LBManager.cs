/*
 * Keeps the player's leaderboard state, loads it from a saved file at startup and saves it after
 * each change. Handlers on the UniRx MessageBroker take login results, rank pages and the player's
 * own rank, merge them into LBUserData and publish rank-change and refresh events. MessageBroker
 * publishes synchronously, so an event published inside a handler runs its subscribers before the
 * handler continues. CheckAndResetReward, called by the panel, grants the daily rank reward once
 * the stored reset time has passed.
 */
using Common.Utilities;
using GameEvents;
using Inventory;
using LeaderBoardSystem.Models;
using UniRx;
using UnityEngine;

namespace LeaderBoardSystem
{
    public class LBManager : Singleton<LBManager>
    {
        private LBRewardDatabase rewardDatabase;
        private LBUserData userData;
        /// <summary>
        /// Holds the broker subscriptions from OnEnable; Awake creates it because Unity calls Awake
        /// before OnEnable.
        /// </summary>
        private CompositeDisposable _disposable;
        private string rewardDataPath = "Leaderboard/Leaderboard Reward Data";
        private string userDataPath = "/Lbdata.dat";

        protected LBManager()
        {
        }

        /// <summary>
        /// Call the Singleton instance, use for warming-up purpose
        /// </summary>
        public void WarmUp()
        {
          
        }

        private void Awake()
        {
            _disposable = new CompositeDisposable();
            LoadData();
        }
        
        private void Start()
        {
            // Reads the saved file again, so Start works from what was last saved.
            LoadData();
        }

        private void OnEnable()
        {
                    
            MessageBroker.Default.Receive<LBEventOnLoginGGsuccess>().Subscribe(OnLoginGGSuccess).AddTo(_disposable);
            MessageBroker.Default.Receive<LBEventOnGetListPlayerRankData>().Subscribe(OnGetListPlayerRankData).AddTo(_disposable);
            MessageBroker.Default.Receive<LBEventOnGetUserRankData>().Subscribe(OnGetUserRankData).AddTo(_disposable);
            MessageBroker.Default.Receive<LBEventPushUserScore>().Subscribe(OnUserPushScore).AddTo(_disposable);
        }

        private void OnUserPushScore(LBEventPushUserScore eventMessage)
        {
            // Takes the score only while the stored entry has no Id, as with fresh data before any
            // login; after a login sets the Id, pushes are ignored.
            if (userData.userRankData != null &&  string.IsNullOrEmpty(userData.userRankData.Id))
            {
                userData.userRankData.Score = eventMessage.score;

                userData.RecordTime = System.DateTime.Now.Ticks;
                    
                SaveUserData();
            }
        }

        private void OnGetUserRankData(LBEventOnGetUserRankData eventMessage)
        {
            // Stored rank 12 and incoming 8 publish a rise, 8 and 12 a fall, and equal ranks
            // nothing; the comparison runs before the stored entry may be replaced.
            if (userData.userRankData != null && eventMessage.playerRankData != null)
            {
                // Rank 1 is best, so a smaller number is a rise.
                if (userData.userRankData.Rank > eventMessage.playerRankData.Rank)
                {
                    MessageBroker.Default.Publish(default(LBEventUserRankUp));
                }
                else if (userData.userRankData.Rank < eventMessage.playerRankData.Rank)
                {
                    MessageBroker.Default.Publish(default(LBEventUserRankDown));
                }
            }
            
            if (eventMessage.playerRankData != null)
            {
                Debug.Log("OnGetUser Name " + eventMessage.playerRankData.Name);
                Debug.Log("OnGetUse Rank: " + eventMessage.playerRankData.Rank);
                // The incoming entry replaces the stored one only when it ranks beyond 50, nothing
                // is stored, the stored score is at most 1 or the stored rank is negative.
                // Incoming rank 30 against a stored score of 500 and rank 12 keeps the stored
                // entry, while incoming rank 60 replaces it.
                if (eventMessage.playerRankData.Rank > 50 ||
                    userData.userRankData == null ||
                    userData.userRankData.Score <=1 || 
                    userData.userRankData.Rank < 0)
                {
                    userData.userRankData = eventMessage.playerRankData;
                }
            }

            // Time, save and UI refresh happen even when nothing was replaced or the message had
            // no entry.
            userData.RecordTime = System.DateTime.Now.Ticks;
            
            SaveUserData();
            
            MessageBroker.Default.Publish(default(LBEventRefreshUiUserRank));
        }

        private void OnLoginGGSuccess(LBEventOnLoginGGsuccess eventMessage)
        {
            // Needs a non-null userRankData, which the LBUserData constructor provides. A login by
            // another account clears the score and sets rank -1.
            if (userData.userRankData.Id != eventMessage.UserData.Id)
            {
                userData.userRankData.Score = 0;
                userData.userRankData.Rank = -1;
            }
            
            // Rank -1 means fresh data or an account switch. OnUserPushScore runs at once and
            // writes score 1 only while the stored Id is empty, so publishing before the Id is set
            // below lets a first login store 1; after a switch the old Id blocks it.
            if (userData.userRankData.Rank == -1)
            {
                MessageBroker.Default.Publish(new LBEventPushUserScore(1));
            }
           
            userData.userRankData.Id = eventMessage.UserData.Id;
            userData.userRankData.Name = eventMessage.UserData.Name;
            userData.userRankData.AvatarUrl = eventMessage.UserData.AvatarUrl;
            
            SaveUserData();
        }

        private void OnGetListPlayerRankData(LBEventOnGetListPlayerRankData eventMessage)
        {
            // A null list changes nothing, with no save and no refresh. Otherwise IsMerge picks
            // page 1 and other messages pick page 0, replacing that page.
            if (eventMessage.dataList != null)
            {
                if (eventMessage.IsMerge)
                {
                    userData.playerRankDataPages[1] = eventMessage.dataList;
                }
                else
                {
                    userData.playerRankDataPages[0] = eventMessage.dataList;
                }
                if (eventMessage.isContainOwnUserData)
                {
                    string userId = userData.userRankData.Id;
                    Debug.Log("----- User Id: " + userId);
                    // Only the first entry matching the user's Id is taken. The republished event
                    // runs OnGetUserRankData before this loop ends, and before the entry is stored,
                    // so it compares the stored rank with the new one.
                    foreach (var data in eventMessage.dataList)
                    {
                        if (data.Id == userId)
                        {
                            MessageBroker.Default.Publish(new LBEventOnGetUserRankData(data));

                            // The matched entry then overwrites whatever OnGetUserRankData stored,
                            // before the single save after the loop.
                            userData.userRankData = data;
                                
                            userData.RecordTime = System.DateTime.Now.Ticks;
                            
                            Debug.Log("----- User Scoreeee: " + userData.userRankData.Score);
                            break;
                        }
                    }
                }
                SaveUserData();

                MessageBroker.Default.Publish(new LBEventRefreshPanel(eventMessage.IsMerge));

            }
        }

        public LBPlayerData GetUserRankData()
        {
            var data = userData.userRankData;
            if (data != null)
            {
                return (LBPlayerData) data.DeepClone();
            }
            else
            {
                return null;
            }
        }

        public LBRewardDatabase RewardDatabase
        {
            get { return rewardDatabase; }
        }

        public System.Collections.Generic.List<LBPlayerData> GetList(int numberPage)
        {
            // Data built by the LBUserData constructor has pages 0 and 1 only.
            return userData.playerRankDataPages[numberPage];
        }
        
        public System.Collections.Generic.List<LBPlayerData> GetTotalPlayerDataPages()
        {
            var result =  new System.Collections.Generic.List<LBPlayerData>();
            result.AddRange(userData.playerRankDataPages[0]); // first page always include the rank 1st to 50th
            result.AddRange(userData.playerRankDataPages[1]); // second page is null if if not include any additional data (ie. playerRank < 50) OR random the another 50 player out of 50th.
            // Sort uses LBPlayerData.CompareTo, ordering by Rank ascending, so ranks 51, 1 and 3
            // become 1, 3, 51. Equal ranks can come out in any order.
            result.Sort();
            return result;
        }


        private void LoadData()
        {
            rewardDatabase = Utilities.LoadScriptableObject<LBRewardDatabase>(rewardDataPath);
            userData = SaveLoadDataFileHeler.LoadPlayerResourceFromFile<LBUserData>(userDataPath);
            // A null result is replaced by constructor defaults: rank -1, an empty Id and
            // NextTimeReset at today's midnight.
            if (userData == null)
            {
                userData = new LBUserData();
            }
        }

        private void SaveUserData()
        {
            SaveLoadDataFileHeler.SaveDataToFile(userData, userDataPath);
        }

        public long NextTimeReset()
        {
            return userData.NextTimeReset;
        }

        public void CheckAndResetReward()
        {
            var NextTimeReset = userData.NextTimeReset;
            var LastRecordTime = userData.RecordTime;
            var timeReset = System.DateTime.Today.Ticks;
            var currenTime = System.DateTime.Now.Ticks;

            // Acts only after the stored reset time. Fresh data's reset time is today's midnight,
            // so its first call resets; RecordTime 0 passes step 2, but rank -1 earns nothing.
            if (currenTime > NextTimeReset)
            {
                Debug.Log("LB Manager : CheckAndResetReward Step 1");
                // Rewards only when the last record predates today's local midnight; rank data
                // saved since midnight sets RecordTime to now and skips the reward.
                if (LastRecordTime < timeReset)
                {
                    Debug.Log("LB Manager : CheckAndResetReward Step 2");
                    if (userData.userRankData.Rank > 0)
                    {
                        Debug.Log("LB Manager : Get reward!");
                        Debug.Log("Rank: " + userData.userRankData.Rank);
                        // Takes the first tier whose IsRank accepts the stored rank, or null when
                        // none does.
                        LBRewardData data = rewardDatabase.RewardList.Find(IsUserRankReward);
                        if (data == null)
                        {
                            Debug.Log("------- reward: NULLLLLLLLL");
                        }
                        if (data != null)
                        {
                            data.OnRewardClaimed();
                        }
                    }
                }

                // Rank 0 fails the rank > 0 check, so the next reset grants nothing unless new
                // rank data arrives first.
                userData.userRankData.Rank = 0;
                userData.RecordTime = timeReset;
                userData.NextTimeReset = CalculateTimeReset();

                SaveUserData();
            }
            
        }

        /// <summary>
        /// Returns the next reset in local ticks: today's midnight shifted by the local UTC offset
        /// hours minus timeOffset, moved a day ahead while that time has passed. For example, a
        /// local offset of +9 with a timeOffset of 7 gives today 02:00, and at 03:00 it becomes
        /// tomorrow 02:00. Only whole offset hours count, so +5:30 counts as 5.
        /// </summary>
        public long CalculateTimeReset()
        {
            var timeOffset = Utilities.GetVietNamDateTimeOffset();
            var dateTemplate = System.DateTime.Today.Ticks +  TimeHelper.OneHour * (System.TimeZone.CurrentTimeZone.GetUtcOffset(System.DateTime.Now).Hours - timeOffset);
            var currentTime = System.DateTime.Now.Ticks;
            
            while (currentTime > dateTemplate)
            {
                dateTemplate += TimeHelper.OneDay;
            }
            Debug.Log("Reset Time : +++++++++++++++++++++  " + dateTemplate);
            return dateTemplate;
        }
        
        /// <summary>
        /// Reads the stored rank when called, which CheckAndResetReward does before clearing the
        /// rank to 0.
        /// </summary>
        private bool IsUserRankReward(LBRewardData data)
        {
            return data.IsRank(userData.userRankData.Rank);
        }
    }
}
