/*
 * Drives the main menu. On Start it flags new characters, tints the hard mode button by progress
 * and shows the ad buttons when a video ad is available. It shows or hides itself through the
 * shared canvas callback, and it starts a run in the chosen mode. It also grants gold or stamina
 * from rewarded ads and hides each button once its reward is given. The last two methods send
 * fixed or random values to statistics and analytics.
 */
using Services;
using UnityEngine;
using UnityEngine.UI;

namespace Publish
{
    public class CanvasMainMenu : MenuCanvas
    {
        public Image imgHardMode;
        [SerializeField] private RectTransform newNoti;
        [SerializeField] private GameObject videoGoldButton;
        [SerializeField] private GameObject videoStaminaButton;

        private void Start()
        {
            // The notice appears if any of characters 3 to 6 is not yet available.
            if (!GameInit.Instance.GameDataManager.GetCharacterData(3).Available
                || !GameInit.Instance.GameDataManager.GetCharacterData(4).Available
                || !GameInit.Instance.GameDataManager.GetCharacterData(5).Available
                || !GameInit.Instance.GameDataManager.GetCharacterData(6).Available)
            {
                newNoti.gameObject.SetActive(true);
            }

            // Hard mode unlocks at a high stage of 3 or more, the same threshold PrepareForTheRun
            // checks.
            if (GameInit.Instance.GameDataManager.GameStatistics.HighStage >= 3)
            {
                imgHardMode.color = Color.white;
            }
            else imgHardMode.color = Color.gray;

            // Each ad button shows only if a video ad can play right now.
            videoGoldButton.SetActive(Services.AdsManager.IsAvailable());
            videoStaminaButton.SetActive(Services.AdsManager.IsAvailable());
        }

        /// <summary>
        /// isShowing is set before the delayed show, so repeated callbacks within delayShow
        /// schedule it only once.
        /// </summary>
        protected override void InvokeCanvasCallback(EMenuCanvas canvas)
        {

            if (thisCanvas == canvas)
            {
                if (!isShowing)
                {
                    isShowing = true;
                    Invoke(HashAnim.showCanvas, delayShow);
                }
            }
            else
            {
                if (isShowing)
                {
                    HideCanvas();
                    isShowing = false;
                }
            }
        }

        /// <summary>
        /// Locked hard mode only shows a toast. Otherwise the mode is stored in the shared gameplay
        /// data before the power-up canvas opens.
        /// </summary>
        public void PrepareForTheRun(bool isHardMode)
        {
            if (isHardMode && GameInit.Instance.GameDataManager.GameStatistics.HighStage < 3)
            {
                Toast();
                return;
            }

            ScriptableObjectData.GameplayConstructor.GameMode = isHardMode ? GameMode.HardMode : GameMode.Default;
            CanvasController.Instance.InvokeSpecifyCanvas(EMenuCanvas.POWERUP);
        }

        /// <summary>
        /// Opens a store listing through Application.OpenURL.
        /// </summary>
        public void ShowMoreGame()
        {
            Application.OpenURL("market://details?id=com.example.othergame&referrer=utm_source%3DStickman_Revenge3_Free%26utm_medium%3DMore_Game%26utm_campaign%3DMenu_More_Game_STF");
        }

        public void OpenSpinPanel()
        {
        }



        private void Toast()
        {
            ScreenCover.ShowToast(SoundManager.Instance.GetString("Hard Mode condition"));
        }

        /// <summary>
        /// Without an available ad, only a toast appears and no click sound plays.
        /// </summary>
        public void ShowAdsToGetGold()
        {
            if (!Services.AdsManager.IsAvailable())
            {
                ScreenCover.ShowToast("Video is not available");
                return;
            }
            SoundManager.Instance.MakeSFXUISound(SoundManager.ESfxUi.BUTTON_CLICK);
            if (Services.AdsManager.IsAvailable())
                Services.AdsManager.ShowVideoAds(OnRewardedVideoAdGoldRewarded, OnRewardedVideoAdClosed, OnRewardedVideoAdFailed, "Free_Gold");
        }

        public void ShowAdsToGetStamina()
        {
            if (!Services.AdsManager.IsAvailable())
            {
                ScreenCover.ShowToast("Video is not available");
                return;
            }
            SoundManager.Instance.MakeSFXUISound(SoundManager.ESfxUi.BUTTON_CLICK);
            if (Services.AdsManager.IsAvailable())
                Services.AdsManager.ShowVideoAds(OnRewardedVideoAdStaminaRewarded, OnRewardedVideoAdClosed, OnRewardedVideoAdFailed, "Free_Stamina");
        }

        /// <summary>
        /// The amount comes from GameplayConstructor. The button stays hidden until Start runs
        /// again, the only place that shows it.
        /// </summary>
        private void OnRewardedVideoAdGoldRewarded()
        {
            GameInit.Instance.GameDataManager.PlayerInGameAsset.ModifyAsset(AssetId.GOLD_ID, ScriptableObjectData.GameplayConstructor.VideoGoldReward, true);
            ScreenCover.ShowToast("You received 500 gold!");
            videoGoldButton.SetActive(false);
            SoundManager.Instance.MakeSFXUISound(SoundManager.ESfxUi.BUTTON_CLICK);
            AnalyticsManager.LogAdsShowSuccess(AnalyticsManager.adsFreeGold);
        }

        private void OnRewardedVideoAdStaminaRewarded()
        {
            GameInit.Instance.GameDataManager.PlayerInGameAsset.ModifyAsset(AssetId.STAMINA_ID, ScriptableObjectData.GameplayConstructor.VideoStaminaReward, true);
            ScreenCover.ShowToast("You received 3 Stamina!");
            videoStaminaButton.SetActive(false);
            SoundManager.Instance.MakeSFXUISound(SoundManager.ESfxUi.BUTTON_CLICK);
            AnalyticsManager.LogAdsShowSuccess(AnalyticsManager.adsFreeStamina);
        }

        /// <summary>
        /// Failure and skip only show toasts; no reward is granted.
        /// </summary>
        private void OnRewardedVideoAdFailed()
        {
            ScreenCover.ShowToast("Video Reward Failed");
        }

        /// <summary>
        /// A close before the ad ended counts as skipped.
        /// </summary>
        private void OnRewardedVideoAdClosed()
        {
            if (!Services.AdsManager.IsAdsEnded)
            {
                ScreenCover.ShowToast("Video Reward Skipped");
            }
        }

        public void LogPassStage()
        {
            GameInit.Instance.GameDataManager.GameStatistics.UpdatePassStage2(120);
        }

        /// <summary>
        /// Random.Range with integers excludes its upper bound, so dice is 1 to 6, and each case
        /// logs 30 times its number; for example, 4 logs 120 for stage 4.
        /// </summary>
        public void LogTimePass()
        {
            int dice = Random.Range(1, 7);
            switch (dice)
            {
                case 1:
                    AnalyticsManager.LogTimePassStage1(30);
                    break;
                case 2:
                    AnalyticsManager.LogTimePassStage2(60);
                    break;
                case 3:
                    AnalyticsManager.LogTimePassStage3(90);
                    break;
                case 4:
                    AnalyticsManager.LogTimePassStage4(120);
                    break;
                case 5:
                    AnalyticsManager.LogTimePassStage5(150);
                    break;
                case 6:
                    AnalyticsManager.LogTimePassStage6(180);
                    break;
            }
        }
    }
}
