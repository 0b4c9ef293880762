/*
 * Drives the leaderboard panel. Each time it is enabled, it runs the daily reset check, subscribes
 * to refresh events, asks for rank pages and, one second later, for the player's own rank, then
 * draws what LBManager already holds. The row list only grows, and surplus rows are hidden. A
 * coroutine shows the time left until the next reset; disabling stops it and clears every
 * subscription.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Common.Utilities;
using Extensions;
using GameEvents;
using LeaderBoardSystem.Models;
using UIControlder;
using UniRx;
using UnityEngine;
using UnityEngine.UI;

namespace LeaderBoardSystem.Ui
{
    public class LBPanelUi : MonoBehaviour
    {
        [SerializeField]
        private GameObject loading;

    
        // columns - ui
        [Space(10)] [SerializeField]
        private RectTransform listContainer;
        [SerializeField]
        private GameObject playerRankRowPrefab;
        [SerializeField]
        private UpdateScrollSize updateScrollSize;

        [Space(10)] [SerializeField] private LBPlayerRankUi useRankUi;

        [SerializeField] private ScrollRect scrollRect;
        
        [Space(10)] [SerializeField]
        private RectTransform panelRewardList;
        
        [Space(10)] [SerializeField]
        private RectTransform panelDailyReward;
        
        [Space(10)] [SerializeField]
        private Text resetTimeText;

        
        private List<LBPlayerRankUi> listItemUi;

        private LBManager manager;
        
        private CompositeDisposable disposable;

        private IEnumerator timeCountDown;

        private void Awake()
        {
            manager = Singleton<LBManager>.Instance;

            disposable = new CompositeDisposable();
            
            // A null result from GetListComponent becomes an empty list, so InitList can add every
            // row itself.
            listItemUi = listContainer.GetListComponent<LBPlayerRankUi>() ?? new List<LBPlayerRankUi>();
        }
        
        private void OnEnable()
        {
            if (manager == null)
            {
                manager = Singleton<LBManager>.Instance;
            }
            
            // Runs before drawing, so the rank shown already reflects a reset that became due
            // while the panel was closed.
            manager.CheckAndResetReward();
            
            // Subscribing before the request is published means a reply published synchronously
            // during the request still reaches these handlers.
            MessageBroker.Default.Receive<LBEventRefreshPanel>().Subscribe(OnRefreshListRankUi).AddTo(disposable);
            MessageBroker.Default.Receive<LBEventRefreshUiUserRank>().Subscribe(RefreshUiUserRank).AddTo(disposable);


            MessageBroker.Default.Publish(default(LBEventRequestRankData));
            
            // The timer goes into the same container, so disabling within that second cancels the
            // user rank request.
            Observable.Timer(TimeSpan.FromSeconds(1))
                .Subscribe( l =>
                {
                    MessageBroker.Default.Publish(default(LBEventRequestUserRankData));
                }).AddTo(disposable);
            
            useRankUi.SetData(manager.GetUserRankData());
            useRankUi.Refresh();
            
            
            
            RefreshList();
        }

        private void RefreshUiUserRank(LBEventRefreshUiUserRank eventMessage)
        {
            Debug.Log("RefreshUiUserRank");
            useRankUi.SetData(manager.GetUserRankData());
            useRankUi.Refresh();
        }

        private void OnDisable()
        {
            if (timeCountDown != null)
            {
                StopCoroutine(timeCountDown);
                timeCountDown = null;
            }
            // Clear disposes the subscriptions but keeps the container usable for the next
            // OnEnable; after Dispose, later additions would be disposed at once.
            disposable.Clear();
        }

        private void InitList()
        {
            var totalList = manager.GetTotalPlayerDataPages();
            int totalCount = totalList.Count;
            int currentCount = listItemUi.Count;
            // Only grows the row list: with 10 rows and 60 entries, AddMissingItemToList is asked
            // for the gap from 10 to 60, and with more rows than entries nothing is removed.
            if (currentCount < totalCount)
            {
                List<LBPlayerRankUi> addList;
                TrashMan.AddMissingItemToList(currentCount, totalCount, playerRankRowPrefab, listContainer, out addList,
                    Vector3.one);
                listItemUi.AddRange(addList);
            }

        }

        private void RefreshList()
        {
            InitList();
            
            List<LBPlayerData> playerDatas = manager.GetTotalPlayerDataPages();
            int totalCount = playerDatas.Count;
            
            for (int j = 0; j < listItemUi.Count; j++)
            {
                // Rows past the entry count are hidden, so 60 rows and 45 entries hide rows 45 to
                // 59.
                listItemUi[j].SetActive(j < totalCount);
                if (j < totalCount)
                {
                    listItemUi[j].SetData(playerDatas[j]);
                    listItemUi[j].Refresh();
                }
            }
            updateScrollSize.UpdateVerticleLayout(false);
            
            useRankUi.SetData(manager.GetUserRankData());
            useRankUi.Refresh();

            // Stopping the old countdown first keeps a single coroutine writing the reset text.
            if (timeCountDown != null)
            {
                StopCoroutine(timeCountDown);
            }

            timeCountDown = TimeResetCountDown();
            
            StartCoroutine(timeCountDown);
        }


        public void ShowRewardPanel()
        {
            ScreenCover.ShowUiElement(new UiElementShowUp(panelRewardList, true, true, 230f));
        }

        public void ShowDailyReward()
        {
            panelDailyReward.gameObject.SetActive(true);
            panelDailyReward.GetComponent<Publish.CanvasDailyLoginReward>().PresentListReward(false);
            panelDailyReward.GetComponent<Publish.CanvasDailyLoginReward>().OpenDailyRewardPanel();
        }

        private IEnumerator TimeResetCountDown()
        {
            while (true)
            {
                var timeNow = DateTime.Now.Ticks;

                var timeReset = manager.NextTimeReset();

                // Hours drops whole days, so 26 hours left shows 2h. After the reset time passes,
                // the parts go negative until a reset check stores a new time.
                TimeSpan ts = TimeSpan.FromTicks(timeReset - timeNow);

                string timeString = string.Format("重置时间 : {0}h:{1}m:{2}s", ts.Hours, ts.Minutes, ts.Seconds);

                resetTimeText.text = timeString;
                yield return new WaitForSeconds(1f);
            }
        }

        private void OnRefreshListRankUi(LBEventRefreshPanel eventMessage)
        {
            RefreshList();
        }
    }
}
