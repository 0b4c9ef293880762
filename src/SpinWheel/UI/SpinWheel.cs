/*
 * Spin wheel screen that assigns rewards to the wheel's child slots once, in Awake. On each spin
 * it spends a chip, picks a reward by weighted draw, credits it to player data, animates the wheel
 * toward the winning slot and then shows the result. Awake sets anglePerslot and slotDict, which
 * SelectReward and StartRotateTheWheel read, so it must run before any spin. PressSpin checks the
 * spinning flag and the chip balance, StartRotateTheWheel computes the target angle, and DoSpin
 * rotates the wheel each frame until its time runs out, then calls ShowRewardOnFinish. A separate
 * rewarded-video path grants one chip and runs a countdown before the video button reappears.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Common.Utilities;
using GameEvent;
using Publish;
using Services;
using SpinWheel.Model;
using UI.LaunchMenu;
using UnityEngine;
using UnityEngine.UI;

namespace SpinWheel.UI
{
    public class SpinWheel : MenuCanvas
    {
        [SerializeField] private RectTransform spineRect;
        [SerializeField] private GameObject buttonVideoSpin;
        [SerializeField] private Text txtTimeCounter;
        [SerializeField] private SpinRewardShower rewardShower;
        [SerializeField] private GameObject gemUi;
        private SpinRewardData spinRewardData;
        public AnimationCurve singleSpinCurve;
        public AnimationCurve multiSpinCurve;
        bool spinning = false;
        float startAngle;
        float endAngle;
        /// <summary>
        /// Child index of the slot the wheel stops on; SelectReward writes it and
        /// StartRotateTheWheel reads it.
        /// </summary>
        [SerializeField] private int endSpinIndex = 0;
        int angle;
        /// <summary>
        /// Integer degrees per slot, 360 divided by the child count: 12 children give 30, and 7
        /// give 51 because of integer division.
        /// </summary>
        int anglePerslot;
        [SerializeField] List<SelectedSpinReward> selectedSpinRewards;
        private const int singleTurn = 1;
        private const int multiTurn = 10;

        [SerializeField] private List<SpinRewardItem> listRewards;

        private int numberOfSlot = 12; // tổng số ô
        private int angle360 = 360; // số độ trên bánh xe
        /// <summary>
        /// Jitter range for the stop angle within a slot; Random.Range(-12, 12) on ints yields -12
        /// through 11.
        /// </summary>
        [SerializeField] private int deltaAngle = 12;

        /// <summary>
        /// Each extra round subtracts 360 from the target, so 5 rounds add 1800 degrees of travel.
        /// </summary>
        [SerializeField] private int roundToStop =
            5; // số vòng phải quay thêm trước khi mấy dừng bộ (angle = endrwardSPot anglePerslot roundTostop)


        /// <summary>
        /// Links each selected reward to the slot showing it, so a weighted draw can be turned into
        /// a child index.
        /// </summary>
        private Dictionary<SelectedSpinReward, SpinSlot> slotDict = new Dictionary<SelectedSpinReward, SpinSlot>();

        private void Awake()
        {
            // With no children the division below throws DivideByZeroException.
            numberOfSlot = spineRect.childCount;
            anglePerslot = angle360 / numberOfSlot;
            SetUpSpinRewardDataAndView();
        }

        private void OnEnable()
        {
            ApplicationHandler.AddBackPressListenner(OnBack, gameObject);
            // Hidden on every enable; they reappear only through the rewarded-video path.
            buttonVideoSpin.SetActive(false);
            EnableFreeChipTextCounter(false);

            gemUi.SetActive(false);
            AnalyticsManager.Scene_View("Spin");
        }

        private void OnDisable()
        {
            gemUi.SetActive(true);
        }

        public void OnBack()
        {
            if (spinning) //Không cho back khi đang quay
            {
                return;
            }

            SwitchToCanvas((int)EMenuCanvas.Main);
        }

        void Start()
        {
            spinning = false;
            // Int Random.Range excludes its max, so the start angle is 0 through 359.
            spineRect.localEulerAngles = new Vector3(0f, 0f, UnityEngine.Random.Range(0, angle360));
        }

        [ContextMenu("SelectReward")]
        void SetUpSpinRewardDataAndView()
        {
            selectedSpinRewards = new List<SelectedSpinReward>();
            SpinRewardData spinRewardData = ScriptableObjectData.SpineRewardData;

            List<SpinSlot> listSpinSlot = spineRect.GetComponentsInChildren<SpinSlot>().ToList();
            foreach (SpinRewardGroup rewardGroup in spinRewardData.SpineRewards)
            {
                SelectedSpinReward selectedSpinReward = new SelectedSpinReward();
                selectedSpinReward.Rate = rewardGroup.Rate;
                // One item is picked uniformly from each group, and the group's Rate carries over
                // to it.
                selectedSpinReward.RewardItem =
                    rewardGroup.RewardGroup[UnityEngine.Random.Range(0, rewardGroup.RewardGroup.Count)];
                // A gem reward with id 7 is swapped for 500 gold before it reaches any slot.
                if (selectedSpinReward.RewardItem.itemId == 7 &&
                    selectedSpinReward.RewardItem.itemType == ItemType.Gem)
                {
                    SpinRewardItem goldReward = new SpinRewardItem();
                    goldReward.itemType = ItemType.Asset;
                    goldReward.itemId = (int)AssetId.GOLD_ID;
                    goldReward.value = 500;
                    selectedSpinReward.RewardItem = goldReward;
                }

                selectedSpinRewards.Add(selectedSpinReward);
            }

            //Gán ngẫu nhiên reward vào slot
            foreach (SelectedSpinReward spinReward in selectedSpinRewards)
            {
                // Each slot is removed once used, so it holds at most one reward; with more groups
                // than slots, indexing the emptied list throws.
                SpinSlot randomSpinSlot = listSpinSlot[UnityEngine.Random.Range(0, listSpinSlot.Count)];
                randomSpinSlot.SetReward(spinReward.RewardItem, spinReward.Rate);
                listSpinSlot.Remove(randomSpinSlot);
                slotDict.Add(spinReward, randomSpinSlot);
            }
        }


        /// <summary>
        /// Returns early while a spin runs or no chip is left; otherwise the chip is spent and the
        /// spin started only inside the callback passed to post_show_video.
        /// </summary>
        public void PressSpin(bool isSingleSpin = true)
        {
            isSingleSpin = true;
            if (spinning)
            {
                return;
            }

            if (!IsTurnAvailable(isSingleSpin))
            {
                ScreenCover.ShowToast("次数用完了,请明天再来");
                return;
            }

            CcClass.post_show_video(() =>
            {
                GameInit.Instance.GameDataManager.PlayerInGameAsset.ModifyAsset(AssetId.CHIP_ID, -1, true);
                StartCoroutine(StartRotateTheWheel(isSingleSpin));
            });
        }


        public void OnVideoSpinClicked()
        {
            AdsManager.ShowVideoAds(OnRewardedVideoAdRewarded, OnRewardedVideoAdClosed, OnRewardedVideoAdFailed,
                "Spin");
        }

        [ContextMenu("OnVideoSpinClosed")]
        private void OnRewardedVideoAdRewarded()
        {
            GameInit.Instance.GameDataManager.PlayerInGameAsset.ModifyAsset(AssetId.CHIP_ID, 1, true);
            GameInit.Instance.GameDataManager.GameStatistics.LastTimeSpinReward = DateTime.Now;
            GameInit.Instance.GameDataManager.SaveGameStatisticsData();
            // LastTimeSpinReward was just set to now, so the counter shows unless DelayForFreeChip
            // is zero or less.
            EnableFreeChipTextCounter(!IsReachTimeForFreeChip());
            StartCoroutine(DoChipRewardTimeCounter());
            ScreenCover.ShowToast("You claimed 1 chip");
            buttonVideoSpin.SetActive(false);
            AnalyticsManager.LogAdsShowSuccess(AnalyticsManager.adsSpin);
        }

        private void OnRewardedVideoAdFailed()
        {
            ScreenCover.ShowToast("Video Reward Failed");
        }

        private void OnRewardedVideoAdClosed()
        {
            // A close before the ad ended shows the skipped toast.
            if (!AdsManager.IsAdsEnded)
            {
                ScreenCover.ShowToast("Video Reward Skipped");
            }
        }

        bool IsTurnAvailable(bool isSingleSpin)
        {
            return GameInit.Instance.GameDataManager.PlayerInGameAsset.IsAssetAvailable(AssetId.CHIP_ID, 1, true);
        }

        void SelectReward(bool isSingleSpin)
        {
            listRewards = new List<SpinRewardItem>();
            if (!isSingleSpin) //Quay nhiều vòng
            {
                // The stop slot here is drawn uniformly and has no tie to the ten rewards drawn
                // below.
                endSpinIndex = UnityEngine.Random.Range(0, spineRect.childCount);
                for (int i = 0; i < multiTurn; i++)
                {
                    listRewards.Add(GetAReward());
                }
            }
            else //Quay thường
            {
                // Rates act as percentages accumulated in list order: with rates 50, 30, 20 and a
                // draw of 62, the running sums 50 then 80 pick the second reward. If the rates sum
                // below the draw, nothing is added and endSpinIndex keeps its previous value.
                float randomRate = UnityEngine.Random.Range(0f, 100f);
                float rateLooper = 0;
                foreach (SelectedSpinReward spinReward in selectedSpinRewards)
                {
                    rateLooper += spinReward.Rate;
                    if (rateLooper >= randomRate)
                    {
                        endSpinIndex = slotDict[spinReward].GetChildIndex();
                        listRewards.Add(spinReward.RewardItem);
                        break;
                    }
                }
            }

            // Rewards reach player data here, before the wheel starts moving.
            AddRewardToPlayerData();
        }

        private SpinRewardItem GetAReward()
        {
            float randomRate = UnityEngine.Random.Range(0f, 100f);
            float rateLooper = 0;
            foreach (SelectedSpinReward spinReward in selectedSpinRewards)
            {
                rateLooper += spinReward.Rate;
                if (rateLooper >= randomRate)
                {
                    return spinReward.RewardItem;
                }
            }

            // Used when the rates sum below the draw.
            return selectedSpinRewards[0].RewardItem;
        }

        IEnumerator StartRotateTheWheel(bool isSingleSpin = true)
        {
            // Back stays disabled until DoSpin finishes.
            ApplicationHandler.IsAllowBack = false;
            SelectReward(isSingleSpin);
            // One frame passes between the draw and reading the wheel's rotation.
            yield return null;
            if (isSingleSpin)
            {
                // Single spins start from the fixed angle set by Reset, so the relative target
                // below lands on a known slot.
                Reset();
            }

            startAngle = spineRect.localEulerAngles.z;
            int random = UnityEngine.Random.Range(-deltaAngle, deltaAngle);
            // Example: index 3, 30 degrees per slot and jitter 5 give 95; DoSpin then gets 95 -
            // 1800 = -1705.
            angle = endSpinIndex * anglePerslot + random;
            float time = UnityEngine.Random.Range(5f, 7f);
            StartCoroutine(DoSpin(time, angle - angle360 * roundToStop,
                isSingleSpin ? singleSpinCurve : multiSpinCurve));
        }

        public System.Collections.IEnumerator DoSpin(float time, int angle, AnimationCurve curve)
        {
            spinning = true;
            float currentTime = 0;
            while (currentTime < time)
            {
                // The curve value at the elapsed fraction scales the total travel, which is added
                // to startAngle; a curve ending at 1 moves the wheel close to startAngle + angle.
                endAngle = curve.Evaluate(currentTime / time) * angle;
                spineRect.localEulerAngles = new Vector3(0f, 0f, endAngle + startAngle);
                currentTime += Time.deltaTime;
                yield return null;
            }

            spinning = false;
            // Back is re-enabled only here, once the spin time has elapsed.
            ApplicationHandler.IsAllowBack = true;
            ShowRewardOnFinish();
        }

        public void ResetSpining()
        {
            spinning = false;
        }

        public void Reset()
        {
            // With 30 degrees per slot this gives 360 - 15 = 345; the halving is integer division.
            spineRect.localEulerAngles = new Vector3(0f, 0f, angle360 - anglePerslot / 2);
        }

        void AddRewardToPlayerData()
        {
            for (int i = 0; i < listRewards.Count; i++)
            {
                GameInit.Instance.GameDataManager.AddItem(listRewards[i].itemType, listRewards[i].itemId,
                    listRewards[i].value, false);
            }
        }

        void ShowRewardOnFinish()
        {
            rewardShower.ShowReward(listRewards, OnOk, OnSpinNext);
            // Raised as a gold change whatever the reward types were.
            Singleton<EventDispatcher>.Instance.Dispatch(new AssetChangedEvent(AssetId.GOLD_ID, false, true));
        }

        private void OnSpinNext()
        {
            // Goes through the same spinning and chip checks as a button press.
            PressSpin(true);
        }

        private void OnOk()
        {
        }


        bool IsVideoChipRewardAvailable()
        {
            return AdsManager.IsAvailable() && IsReachTimeForFreeChip();
        }

        bool IsReachTimeForFreeChip()
        {
            // Ready once LastTimeSpinReward plus DelayForFreeChip seconds is not later than now.
            return GameInit.Instance.GameDataManager.GameStatistics.LastTimeSpinReward.AddSeconds(
                ScriptableObjectData.SpineRewardData.DelayForFreeChip) <= DateTime.Now;
        }

        IEnumerator DoChipRewardTimeCounter()
        {
            WaitForSeconds waitOneSeconds = new WaitForSeconds(1);
            int totalSecondsRemain = 9;
            string nextChipPrefix = "Next free chip in";
            while (totalSecondsRemain > 0)
            {
                totalSecondsRemain--;
                TimeSpan t = TimeSpan.FromSeconds(totalSecondsRemain);
                // TimeSpan.ToString gives hh:mm:ss and Remove(0, 3) drops the hours, so 8 seconds
                // shows as 00:08s.
                txtTimeCounter.text = string.Format("{0}: {1}s", nextChipPrefix, t.ToString().Remove(0, 3));
                yield return waitOneSeconds;
            }

            // The video button returns only after the countdown finishes.
            buttonVideoSpin.SetActive(true);
        }

        private void EnableFreeChipTextCounter(bool isEnable)
        {
            // Toggles the parent, so the label and its container show or hide together.
            txtTimeCounter.transform.parent.gameObject.SetActive(isEnable);
        }
    }
}
