/*
 * Offers a second chance after the player dies, paid for with gold or a rewarded video, under a
 * countdown. The countdown text doubles as a signal. HideCanvasToReborn clears it before hiding,
 * while an expired countdown leaves its last number. OnFinishHidingCanvas therefore rebirths the
 * player when the text is empty and requests the LOSE canvas otherwise. savedTime counts rebirths
 * and sets both the rising gold cost and the limit after which a save-me request goes straight to
 * LOSE.
 */
using Services;
using System.Collections;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Gameplay
{
    public class CanvasSaveMe : GameplayCanvas {

        /// <summary>
        /// Once savedTime reaches this value, a SAVEME request goes straight to LOSE; with 2, the
        /// third request loses.
        /// </summary>
        public int limitRebornTime = 2;
        [SerializeField]
        private int countDownTime = 5;

        public Text textCountDown;
        public Text textGold;
        public Text textDistanceRun;
        public Text textRebornCost;

        [SerializeField]
        private Image imgVideoSaveMe;
        [SerializeField]
        private GameObject blockVideoSaveMe;
        /// <summary>
        /// Number of rebirths so far. It only grows during this object's lifetime.
        /// </summary>
        private int savedTime;
        public int rebornCost;

        private GameStateManager gameStateManager;
        private PlayerScoreManager playerScoreManager;
        private IEnumerator coroutineCountdown;

        private void Awake()
        {
            this.CachePlayerComponent();
        }

        public override void CacheComponent(CanvasController cc)
        {
            base.CacheComponent(cc);
            CanvasController.invokeGameplayCanvasEvent += new CanvasController.InvokeMenuCanvas(this.InvokeCanvasCallback);
        }

        private void CachePlayerComponent()
        {
            gameStateManager = ComponentCacher.Instance.GameStateManager;
            playerScoreManager = ComponentCacher.Instance.PlayerScoreManager;
        }


        /// <summary>
        /// Refreshes the gold and distance texts each time the canvas is enabled.
        /// </summary>
        private void OnEnable()
        {
            this.isShowing = true;
            this.ShowResult();
        }

        private void OnDisable()
        {
            this.isShowing = false;
        }
        public void EndRun()
        {
            // Stopping the coroutines first keeps a running countdown from hiding the canvas again
            // after this hide.
            StopAllCoroutines();
            HideCanvas();
        }

        public void UseSaveMe(bool isFree)
        {
            if (isFree)
            {
                // The free path is the rewarded video. The paid path needs gold at least equal to
                // rebornCost.
                this.ShowAdsOnSaveMe();
            }
            else
            {
                if (CheckForGoldConsume(rebornCost))
                {
                    // Deducts the cost, then hides through HideCanvasToReborn, which clears the
                    // countdown text so the hide ends in a rebirth.
                    GameInit.Instance.GameDataManager.PlayerInGameAsset.ModifyAsset(AssetId.GOLD_ID, (-rebornCost), true);
                    SoundManager.Instance.MakeSFXUISound(SoundManager.ESfxUi.BUTTON_CLICK);
                    this.HideCanvasToReborn();
                    AnalyticsManager.UseGoldSaveMe("success");
                }
                else
                {
                    SoundManager.Instance.MakeSFXUISound(SoundManager.ESfxUi.REFUSAL_CLICK);
                    StartCoroutine(this.MakeTextGoldEffect());
                    AnalyticsManager.UseGoldSaveMe("failed");
                }                                  
            }

        }

        private void ShowAdsOnSaveMe()
        {
            SoundManager.Instance.MakeSFXUISound(SoundManager.ESfxUi.BUTTON_CLICK);
            // The countdown stops while the video plays so it cannot run out mid-ad; the close and
            // failure handlers restart it.
            if (this.coroutineCountdown != null)
            {
                StopCoroutine(this.coroutineCountdown);
            }
            	Services.AdsManager.ShowVideoAds(new System.Action(this.OnRewardedVideoAdRewarded), 
				new System.Action(this.OnClosedVideoReward), 
                new System.Action(this.RewardedVideoAdShowFailedEvent), "SaveMe");

            // Blocks further taps on the video button until IsAvailableVideoAds turns it back on
            // at the next showing.
            this.imgVideoSaveMe.raycastTarget = false;
        }

        private void OnRewardedVideoAdRewarded()
        {
            this.HideCanvasToReborn();        
			AnalyticsManager.LogAdsShowSuccess(AnalyticsManager.adsSaveMe);        
        }
        private void RewardedVideoAdShowFailedEvent()
        {
            // A failed video restarts the countdown from the full countDownTime rather than
            // resuming where it stopped.
            this.coroutineCountdown = this.SaveMeCountDown(countDownTime);
            StartCoroutine(this.coroutineCountdown);
        }

        private void OnClosedVideoReward()
        {
            // Closing a video watched to the end must not restart the countdown the reward stopped.
            if (Services.AdsManager.IsAdsEnded) return;
            coroutineCountdown = this.SaveMeCountDown(countDownTime);
            StartCoroutine(this.coroutineCountdown);
        }

        private bool IsAvailableVideoAds()
        {
            // Always returns true after unblocking the video button, so the video option is
            // offered on every showing.
            blockVideoSaveMe.SetActive(false);
            this.imgVideoSaveMe.raycastTarget = true;
            return true;
        }

        private void HideCanvasToReborn()
        {
            this.HideCanvas();
            // Order matters: the countdown stops and its text is cleared here, before the hide
            // animation ends and OnFinishHidingCanvas reads the text.
            StopCoroutine(this.coroutineCountdown);
            textCountDown.text = string.Empty;
            try
            {
                GameInit.Instance.DailyQuestManager.ReportData(EDailyQuest.USESAVEME, 1);
            }
            catch { }
            this.savedTime++;
                            
        }

        public void OnFinishHidingCanvas()
        {
            // An empty text means HideCanvasToReborn ran; a leftover number means the countdown
            // ran out.
            if (this.textCountDown.text == string.Empty)
            {
                this.gameStateManager.PlayerReborn();
            }
            else
            {
                canvasController.InvokeSpecifyCanvas (EGameplayCanvas.LOSE);
            }
        }

        public override void ShowCanvas()
        {
            base.ShowCanvas();
            this.coroutineCountdown = this.SaveMeCountDown(countDownTime);
            StartCoroutine(this.coroutineCountdown);
        }
        protected override void InvokeCanvasCallback(EGameplayCanvas canvas){
            if (canvas != EGameplayCanvas.SAVEME) {
                if (this.isShowing) {  
                    this.HideCanvas ();
                }
                return;
            } else {
                    if (this.savedTime >= this.limitRebornTime) {
                            canvasController.InvokeSpecifyCanvas (EGameplayCanvas.LOSE);
                            return;
                    } else if (!this.isShowing) {
                            this.isShowing = true;
                            // The cost grows by 1000 per rebirth: 1000 for the first, 2000 for the
                            // second.
                            this.rebornCost = (this.savedTime + 1) * 1000;
                            textRebornCost.text = this.rebornCost.ToString ();
                            this.Invoke (HashAnim.showCanvas, this.delayShow);
                            if (this.IsAvailableVideoAds ()) {

                            }
                    }

                }  
            
        }

        private IEnumerator SaveMeCountDown(int second)
        {
            // With second at 5, the text shows 5, 4, 3, 2 and 1 for about a second each. The
            // canvas then hides with 1 still shown, which OnFinishHidingCanvas reads as a loss.
            while (second > 0)
            {

                this.textCountDown.text = second.ToString();
                second--;
                yield return new WaitForSeconds(1f);
            }
            this.HideCanvas();

        }

        private void ShowResult()
        {
            this.textGold.text = GameInit.Instance.GameDataManager.PlayerInGameAsset.Gold.ToString();
            this.textDistanceRun.text = playerScoreManager.DistanceRun.ToString() + " m";
        }

        private IEnumerator MakeTextGoldEffect()
        {
            Color waringColor = new Color(1f, 0.3f, 0.3f, 1f);

            // Three red-then-white flashes, each half lasting 0.1 seconds, for about 0.6 seconds
            // in all.
            for (int loopTime = 0; loopTime < 3; loopTime++)
            {
                this.textGold.color = waringColor;
                yield return new WaitForSeconds(0.1f);
                this.textGold.color = Color.white;
                yield return new WaitForSeconds(0.1f);
            }
        }

        public bool CheckForGoldConsume(int consume)
        {        
            // Equal gold is enough, so 1000 gold covers a cost of 1000. When gold falls short, the
            // gold text also flashes.
            if (consume <= GameInit.Instance.GameDataManager.PlayerInGameAsset.Gold)
            {
                return true;
            }
            else
            {
                StartCoroutine(this.MakeTextGoldEffect());
                return false;
            }
        }
    }
}
