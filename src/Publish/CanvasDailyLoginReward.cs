/*
 * Runs the daily login reward panel. When enabled, it waits one second, checks the saved claim
 * time against the clock, marks the claimed days and opens the panel if a new day is due. A claim
 * goes through a confirm popup, where a watched video ad doubles the reward and a failed ad grants
 * the base amount. indexAvailableDay is the state shared between PresentListReward, which sets it,
 * and GetDailyReward, which reads it.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace Publish
{
    public class CanvasDailyLoginReward : MonoBehaviour
    {
        [SerializeField] private GameObject confirmPanel;

        [SerializeField] private List<Image> listRewardButton;

        [SerializeField] private List<Text> listRewardValue;

        [SerializeField] private List<GameObject> listCheckIcon;

        [SerializeField] private UnityEvent activatePanelEvent;

        [SerializeField] private CanvasAsset canvasAsset;

        [SerializeField] private CanvasPet canvasPet;

        [SerializeField] private Sprite rewardReceivedSprite;
        [SerializeField] private Sprite availableRewardSprite;

        [SerializeField] private Image rewardClaimImage;
        [SerializeField] private Text rewardClaimTextValue;

        [SerializeField] private Transform particleFocus;


        /// <summary>
        /// Index of the last claimed day, copied from the saved statistics; days at or below it are
        /// drawn as received.
        /// </summary>
        private int currentClaimedLoginReward;
        /// <summary>
        /// Day that can be claimed now; it keeps 0 or its last value while no new reward is due.
        /// </summary>
        private int indexAvailableDay;
        /// <summary>
        /// Set here and read nowhere.
        /// </summary>
        private int secondToNextDay = 3;
        /// <summary>
        /// Child button named "Claim" in the confirm panel, found in Awake and hidden for three
        /// seconds whenever the popup opens.
        /// </summary>
        private Button closeButton;

        [ContextMenu("Set Up Reward Vision")]
        public void SetUpRewardVision()
        {
        }


        private void OnEnable()
        {
            StartCoroutine(GetTimeServer());
            SetUpRewardVision();
        }

        private void OnRewardedVideoAdRewarded()
        {
            GetDailyReward(2);
            AnalyticsManager.LogAdsShowSuccess(AnalyticsManager.adsDaily);
        }

        /// <summary>
        /// A close before the ad ended only shows a toast; nothing is granted and the day stays
        /// claimable.
        /// </summary>
        private void OnRewaredVideoAdClosed()
        {
            if (!Services.AdsManager.IsAdsEnded)
            {
                ScreenCover.ShowToast("Rewared Video Ad Skipped");
            }
        }

        /// <summary>
        /// An ad failure still claims the day, at the base amount.
        /// </summary>
        private void OnRewaredVideoAdFailed()
        {
            GetDailyReward(1);
            ScreenCover.ShowToast("Rewared Video Ad Failed");
        }

        public void OpenDailyRewardPanel()
        {
            activatePanelEvent.Invoke();
            GetComponent<Animator>().Play(HashAnim.hashShowCanvas);
        }

        /// <summary>
        /// The close button comes back through CloseButtonControl after three seconds, and the
        /// focus particles are hidden while the popup is open.
        /// </summary>
        public void ShowPopupConfirm(int day)
        {
            confirmPanel.SetActive(true);
            closeButton.gameObject.SetActive(false);
            StartCoroutine(CloseButtonControl());
            particleFocus.gameObject.SetActive(false);
        }

        public void ShowAdsToGetx2Reward()
        {
            SoundManager.Instance.MakeSFXUISound(SoundManager.ESfxUi.BUTTON_CLICK);
            Services.AdsManager.ShowVideoAds(OnRewardedVideoAdRewarded, OnRewaredVideoAdClosed, OnRewaredVideoAdFailed, "DailyReward");
        }

        /// <summary>
        /// factor multiplies the day's value, so a value of 50 with factor 2 grants 100. Storing
        /// the claim index and the time, then saving, is what makes GetTimeServer treat the day as
        /// taken until the next midnight.
        /// </summary>
        public void GetDailyReward(int factor)
        {
            var reward = ScriptableObjectData.DailyReward.listReward[indexAvailableDay];

            GameInit.Instance.GameDataManager.PlayerInGameAsset.ModifyAsset(reward.assetId, factor * reward.value, true);

            GameInit.Instance.GameDataManager.GameStatistics.ServerTimeStamp = System.DateTime.Now;
            listRewardButton[indexAvailableDay].raycastTarget = false;
            GameInit.Instance.GameDataManager.GameStatistics.CurrentClaimedLoginReward = indexAvailableDay;
            confirmPanel.SetActive(false);

            GetComponent<Animator>().Play(HashAnim.hashHideCanvas);

            GameInit.Instance.GameDataManager.SaveGameStatisticsData();

            PresentListReward();
        }

        /// <summary>
        /// The reward is due once the date of the last claim plus one day is earlier than now; a
        /// claim at 18:00 on Monday gives Tuesday 00:00, so the next reward is due from then on.
        /// </summary>
        private IEnumerator GetTimeServer()
        {
            Debug.Log(GameInit.Instance.GameDataManager.GameStatistics.CurrentClaimedLoginReward);
            yield return new WaitForSeconds(1f);

            bool isNewRewardAvailable = GameInit.Instance.GameDataManager.GameStatistics.ServerTimeStamp.Date.AddDays(1f) < System.DateTime.Now;

            PresentListReward(isNewRewardAvailable);

            if (isNewRewardAvailable)
            {
                OpenDailyRewardPanel();
            }
        }

        /// <summary>
        /// Days up to the last claimed index get the received look; later days are never reset
        /// here, so calls only add marks.
        /// </summary>
        public void PresentListReward(bool isNewRewardAvailable = false)
        {
            currentClaimedLoginReward = GameInit.Instance.GameDataManager.GameStatistics.CurrentClaimedLoginReward;
            for (int i = 0; i < listRewardButton.Count; i++)
            {
                if (i <= currentClaimedLoginReward)
                {
                    listRewardButton[i].sprite = rewardReceivedSprite;
                    listCheckIcon[i].SetActive(true);
                }
            }


            if (isNewRewardAvailable)
            {
                // Next day after the last claim, wrapping over the week: a last claim of 2 gives
                // 3, and the week's last day gives 0.
                indexAvailableDay = (currentClaimedLoginReward + 1) % GameStatistics.dayPerWeek;
                listRewardButton[indexAvailableDay].raycastTarget = true;

                listRewardButton[indexAvailableDay].sprite = availableRewardSprite;

                particleFocus.localPosition = listRewardButton[indexAvailableDay].transform.localPosition;
                particleFocus.gameObject.SetActive(true);
            }

            // The popup shows the doubled value and the icon of the child named "Reward Icon" for
            // indexAvailableDay, even when no reward is due.
            rewardClaimTextValue.text = string.Format("x{0}", ScriptableObjectData.DailyReward.listReward[indexAvailableDay].value * 2);
            rewardClaimImage.sprite = listRewardButton[indexAvailableDay].transform.Find("Reward Icon").GetComponent<Image>().sprite;
        }


        public void CloseDailyRewardPanel()
        {
            confirmPanel.SetActive(false);
            GetComponent<Animator>().Play(HashAnim.hashHideCanvas);
        }

        public void DestroyPanelOnClose()
        {
            gameObject.SetActive(false);
        }

        /// <summary>
        /// Endless pulse of about one second per cycle: 1.025 over 0.25 s, 0.975 over 0.5 s, then
        /// back to 1. It runs until the coroutine stops.
        /// </summary>
        public IEnumerator DoScaleOnAvailable(RectTransform rectTransform)
        {
            while (true)
            {
                rectTransform.DOScale(1.025f, 0.25f);
                yield return new WaitForSeconds(0.255f);
                rectTransform.DOScale(0.975f, 0.5f);
                yield return new WaitForSeconds(0.5f);
                rectTransform.DOScale(1f, 0.25f);
                yield return new WaitForSeconds(0.25f);
            }
        }

        public IEnumerator CloseButtonControl()
        {
            yield return new WaitForSeconds(3f);
            if (closeButton != null) closeButton.gameObject.SetActive(true);
        }

        /// <summary>
        /// If the panel has no child named "Claim", closeButton stays null.
        /// </summary>
        protected virtual void Awake()
        {
            Button[] childButtons = confirmPanel.GetComponentsInChildren<Button>();

            foreach (var button in childButtons)
            {
                if ("Claim".Equals(button.gameObject.name))
                {
                    closeButton = button;
                    closeButton.gameObject.GetComponentInChildren<Text>().fontSize /= 2;
                }
            }
        }
    }
}
