/*
 * Shows the leaderboard reward table and a countdown to the next reset. Each enable rebuilds the
 * view: the row pool grows to fit the manager's reward list, surplus rows are hidden, the scroll
 * size is updated, and a new timer coroutine replaces any running one. Disabling stops the timer,
 * and Close hides the panel through ScreenCover.
 */
using System.Collections;
using System.Collections.Generic;
using System;
using Common.Utilities;
using Extensions;
using Inventory;
using UIControlder;
using UnityEngine;
using UnityEngine.UI;

namespace LeaderBoardSystem.Ui
{
    public class LBRewardPanel : MonoBehaviour
    {
        [SerializeField]
        private RectTransform container;
        [SerializeField]
        private GameObject rowPrefab;
        [SerializeField]
        private UpdateScrollSize updateScrollSize;
        [SerializeField]
        private Text resetTimeText;

        private List<LBRewardRowUi> rewardUiList;
        private LBManager manager;

        private IEnumerator countdown;
        private void Awake()
        {
            manager = Singleton<LBManager>.Instance;
            rewardUiList = container.GetListComponent<LBRewardRowUi>();
            // Falls back to an empty list if the lookup returns null, so Refresh can always read
            // Count.
            if (rewardUiList == null)
            {
                rewardUiList = new List<LBRewardRowUi>();
            }
        }

        private void OnEnable()
        {
            Refresh();
        }

        private void OnDisable()
        {
            if (countdown != null)
            {
                StopCoroutine(countdown);
            }
        }

        private void Refresh()
        {
            var rewardDatas = manager.RewardDatabase.RewardList;
            var rewardCount = rewardDatas.Count;
            var rewardRowUiCount = rewardUiList.Count;
            
            if (rewardCount > rewardRowUiCount)
            {
                List<LBRewardRowUi> addList = new List<LBRewardRowUi>();
                // The pool only grows. With 5 rewards and 3 rows, 2 rows are added. A later list
                // of 2 rewards leaves rows 2 to 4 hidden by the loop below.
                TrashMan.AddMissingItemToList(rewardRowUiCount, rewardCount, rowPrefab, container, out addList, Vector3.one);
                rewardUiList.AddRange(addList);
            }

            for (int i = 0; i < rewardUiList.Count; i ++)
            {
                rewardUiList[i].SetActive(i < rewardCount);
                if (i < rewardCount)
                {
                    rewardUiList[i].reward = rewardDatas[i];
                    rewardUiList[i].Refresh();
                }
            }
            updateScrollSize.UpdateVerticleLayout(false);
            
            if (countdown != null)
            {
                StopCoroutine(countdown);
            }
            // Keeping the enumerator lets OnDisable and the next Refresh stop this exact
            // coroutine, so only one timer writes the text.
            countdown = Timer();
            StartCoroutine(countdown);
            
            
        }
        


        IEnumerator Timer()
        {
            yield return null;
            while (true)
            {
                long nextTimeReset = manager.NextTimeReset();
                // NextTimeReset is compared against local DateTime.Now ticks, so both values must
                // come from that clock.
                long differenceTicks = nextTimeReset - DateTime.Now.Ticks;
                
                
                if (differenceTicks <= 0)
                {
                    resetTimeText.text = string.Empty;
                }
                else
                {
                    var differenceTimespan = TimeSpan.FromTicks(differenceTicks);
                    // Days are dropped from the display: a gap of 1 day, 2 h and 5 min shows as
                    // 02h:05m:00s.
                    string displayText = string.Format("{0:D2}h:{1:D2}m:{2:D2}s", differenceTimespan.Hours, differenceTimespan.Minutes, differenceTimespan.Seconds);
                    resetTimeText.text = displayText;
                }

                yield return new WaitForSeconds(1);
            }
        }

        public void Close()
        {
            ScreenCover.ShowUiElement(new UiElementShowUp(transform.rectTransform(), false));
        }
        
    }
}
