/*
 * Shows the end-of-run results when the canvas controller requests the LOSE canvas, sometimes
 * after an interstitial ad. Both ad outcomes lead to ShowGameResult. It computes the score bonus
 * first, because the score detail and the count-up animation read scoreBonusValue. It then credits
 * the run's gold and zeroes the collected amount. The rewarded video reads totalGainGold from that
 * step to double the payout, and FinishGame returns to the Main scene.
 */
using Gameplay;
using Services;
using static ScriptableObjectData;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using DG.Tweening;
using GameEvents;
using UniRx;

namespace Gameplay
{
    public class CanvasLose : GameplayCanvas
    {

        private PlayerScoreManager playerScoreManager;
        private PlayerGoldManager playerGoldManager;

        private int scoreBonusValue;
        private int goldBonusValue;

        public RectTransform rectBlackLine;

        [Space(10)]
        public Image imageHero;
        [Header("UI Component")]

        public Text textTotalPoint;
        public Text textPointBonus;


        public Text textGold;
        public Text textDistance;

        [Header("Score Detail UI Component")]
        public Text textBaseScore;
        public Text textTotalScore;
        public List<SSourceScoreBonusUI> listSourceScoreBonusUI;


        public GameObject btnVideoReward;

        [Space(10)]
        public GameObject iconHighScore;

        /// <summary>
        /// Gold credited at the end of the run. ShowGoldResult sets it and the video reward reads
        /// it, so the reward is only meaningful after the result has been shown.
        /// </summary>
        private int totalGainGold;
        private int totalGainScore;

        /// <summary>
        /// Because it is static, it keeps counting across loads of the Main scene for as long as
        /// the process runs. FinishGame uses it to act on every third finish.
        /// </summary>
        public static int vedioControl = 0;
        private void Start()
        {
            // The video reward button starts visible each time the canvas starts; the reward and
            // failure handlers hide it.
            this.btnVideoReward.SetActive(true);
            this.playerScoreManager = ComponentCacher.Instance.PlayerScoreManager;
            this.playerGoldManager = ComponentCacher.Instance.PlayerGoldManager;
        }

        public override void CacheComponent(CanvasController cc)
        {
            // The base call sets anim and canvasController, which the callback paths use, so it
            // runs before the subscription to the shared canvas event.
            base.CacheComponent(cc);
            CanvasController.invokeGameplayCanvasEvent += new CanvasController.InvokeMenuCanvas(this.InvokeCanvasCallback);
        }

        public void FinishGame()
        {
            // Counts finishes: starting from 0, the first and second calls skip the block, the
            // third (3 % 3 == 0) enters it, and so on for every third call after that.
            vedioControl++;
            if (vedioControl % 3 == 0)
            {
                Debug.Log("FinishGame==========");
                CcClass.post_show_video(0, 40L);
            }
            SceneManager.LoadScene("Main");
        }
        protected override void InvokeCanvasCallback(EGameplayCanvas canvas)
        {
            // Every canvas receives every request on the shared event. A request for any other
            // canvas only hides this one if it is up.
            if (canvas != EGameplayCanvas.LOSE)
            {
                if (this.isShowing)
                    this.HideCanvas();
            }
            else
            {
                // The result screen is shown directly when no interstitial is ready or the player
                // owns RemoveAds. Otherwise the ad runs first, and either its close or its failure
                // shows the same screen.
                if (!Services.AdsManager.IsInterAdsAvailable() || GameInit.Instance.GameDataManager.PlayerInGameAsset.RemoveAds)
                {
                    this.ShowCanvasOnFailAds();
                }
                else
                    Services.AdsManager.ShowInterAds(new System.Action(this.ShowCanvasOnCloseAds), new System.Action(this.ShowCanvasOnFailAds), "Game_Over");
            }      
        }
		public void ShowCanvasOnCloseAds()
        {
            // Sets isShowing and fills the texts at once, then schedules the show animation after
            // delayShow seconds through Unity's Invoke by method name.
            this.isShowing = true;
            this.ShowGameResult();
            this.Invoke(HashAnim.showCanvas, this.delayShow);
            SoundManager.Instance.DoFadeCurrentGameplayMusic(0.5f, 2f, this.delayShow);
            AnalyticsManager.LogInterAdsShowSuccess("Game_Over");
        }
        private void ShowCanvasOnFailAds()
        {
            // Same steps as ShowCanvasOnCloseAds without the ad success log. It runs both when the
            // ad fails and when no ad is shown.
            this.isShowing = true;
            this.ShowGameResult();
            this.Invoke(HashAnim.showCanvas, this.delayShow);
            SoundManager.Instance.DoFadeCurrentGameplayMusic(0.5f, 2f, this.delayShow);
        }

        private void ShowGameResult()
        {  
            // Loads a sprite from Resources by a 1-based hero number, so HeroID 0 loads Lose
            // Image/Lose Hero 1. SetNativeSize then resizes the image to that sprite.
            this.imageHero.sprite = Resources.Load<Sprite>(string.Format("Lose Image/Lose Hero {0}", ScriptableObjectData.GameplayConstructor.HeroID + 1));
            this.imageHero.SetNativeSize();

            // Score runs before gold. ShowScoreResult also starts the count-up tween, which may
            // set a new high score when it ends.
            this.ShowScoreResult();
            this.ShowGoldResult();

            this.textDistance.text = ComponentCacher.Instance.PlayerScoreManager.DistanceRun.ToString();
        }

        private void ShowScoreResult()
        {
            // The bonus is truncated to int: a TotalScore of 1234 with a factor of 0.5 gives 617,
            // so the final score is 1851.
            this.scoreBonusValue = (int)(ComponentCacher.Instance.PlayerScoreManager.TotalScore * ScriptableObjectData.MainCharacterData.ScoreBonusFactor);

            // The total text starts at the base score and the bonus text at the bonus;
            // MakeBonusScoreEffect then animates one into the other.
            this.textTotalPoint.text = ComponentCacher.Instance.PlayerScoreManager.TotalScore.ToString();
            this.textPointBonus.text = scoreBonusValue.ToString();

            this.ShowScoreDetail();
            this.MakeBonusScoreEffect(ComponentCacher.Instance.PlayerScoreManager.TotalScore);

            int totalValue = ComponentCacher.Instance.PlayerScoreManager.TotalScore + scoreBonusValue;

            // The saved last score and the published score event both use base plus bonus, not the
            // base alone.
            GameInit.Instance.GameDataManager.GameStatistics.TheLastScore = totalValue;
            MessageBroker.Default.Publish(new LBEventPushUserScore(totalValue));       
        }

        private void ShowGoldResult()
        {
            // Same truncation as the score bonus: 85 gold with a factor of 0.2 gives 17, so
            // totalGainGold becomes 102.
            goldBonusValue = (int)(ComponentCacher.Instance.PlayerGoldManager.CollectedGold * ScriptableObjectData.MainCharacterData.GoldBonusFactor);
            // The run's gold plus bonus is credited here once, and cleared so the hero's banking on
            // unload adds nothing more; the video reward later adds the same amount again.
            totalGainGold = goldBonusValue + ComponentCacher.Instance.PlayerGoldManager.CollectedGold;

            // Shows the collected gold and the bonus separately, with the bonus in a yellow
            // rich-text color.
            this.textGold.text = string.Format("{0}    <color=#FFFF00FF>+ {1}</color>", ComponentCacher.Instance.PlayerGoldManager.CollectedGold,goldBonusValue);
            AnalyticsManager.GoldCollected(totalGainGold);
            GameInit.Instance.GameDataManager.PlayerInGameAsset.ModifyAsset(AssetId.GOLD_ID, totalGainGold, true);
            ComponentCacher.Instance.PlayerGoldManager.CollectedGold = 0;

            CcClass.post_show_banner(0, 0L);
        }

        private void ShowScoreDetail()
        {
            // The breakdown shows the base, the total and one row per score source. Each row is
            // computed on its own from TotalScore and is not added into textTotalScore.
            this.textBaseScore.text = ComponentCacher.Instance.PlayerScoreManager.TotalScore.ToString();
            this.textTotalScore.text = (ComponentCacher.Instance.PlayerScoreManager.TotalScore + scoreBonusValue).ToString();

            // listSourceScoreBonusUI needs at least as many slots as listScoreSourceBonus, since
            // each source writes into the slot at the same index.
            for (int i = 0; i < ScriptableObjectData.MainCharacterData.listScoreSourceBonus.Count; i++)
            {
                this.listSourceScoreBonusUI[i].textSource.text = ScriptableObjectData.MainCharacterData.listScoreSourceBonus[i].sourceName;
                // Each row is TotalScore times that source's factor, truncated; with TotalScore
                // 1000 and a factor of 0.1 the row shows 100.
                this.listSourceScoreBonusUI[i].scoreBonus.text = ((int)(ComponentCacher.Instance.PlayerScoreManager.TotalScore * ScriptableObjectData.MainCharacterData.listScoreSourceBonus[i].bonusFactor)).ToString();
                this.listSourceScoreBonusUI[i].slot.SetActive(true);
            }

            // Slots beyond the number of sources are hidden, so unused rows stay off.
            if (ScriptableObjectData.MainCharacterData.listScoreSourceBonus.Count < this.listSourceScoreBonusUI.Count)
            {
                for (int i = ScriptableObjectData.MainCharacterData.listScoreSourceBonus.Count; i < this.listSourceScoreBonusUI.Count; i++)
                {
                    this.listSourceScoreBonusUI[i].slot.SetActive(false);
                }
            }
        }

        private void MakeBonusScoreEffect(int currentScoreValue)
        {
            // Timeline: the coin sound and both count tweens start at 1 second, the counting lasts
            // 1 second, and the black line collapses at 2.1 seconds, just after the counts finish.
            Invoke("MakeSFXScoreAddingSound", 1f);
            int totalScore = currentScoreValue + this.scoreBonusValue;
            // Counts the total text from the base score up to base plus bonus. The getter supplies
            // the captured currentScoreValue as the start value.
            DOTween.To(() => currentScoreValue, (x) => this.textTotalPoint.text = x.ToString(), totalScore, 1f)
                .SetDelay(1f).OnComplete(()=> 
                {
					// The high score is compared and saved only once the count-up completes. It
					// uses base plus bonus, the same total that is sent as the last score.
					if (totalScore > GameInit.Instance.GameDataManager.GameStatistics.HighScore)
                    {
                        GameInit.Instance.GameDataManager.GameStatistics.HighScore = totalScore;
                        this.iconHighScore.SetActive(true);
                        SoundManager.Instance.MakeSFXUISound(SoundManager.ESfxUi.HIGH_SCORE);      
                    }
                });

            // Counts the bonus text down to 0 while the total counts up, so the bonus appears to
            // flow into the total. scoreBonusValue itself is only read as the start value and
            // stays unchanged.
            DOTween.To(() => this.scoreBonusValue, (x) => this.textPointBonus.text = x.ToString(), 0, 1f)
                .SetDelay(1f);
            this.rectBlackLine.transform.DOScaleY(0f, 0.2f).SetDelay(2.1f);
        }

        private void MakeSFXScoreAddingSound()
        {
            SoundManager.Instance.MakeSFXUISound(SoundManager.ESfxUi.COIN_ADDING);
        }

        public void VideoReward()
        {
            // The three callbacks are reward, close and failure, and EndGameBonus is passed to the
            // ads service as the placement name.
            Services.AdsManager.ShowVideoAds(new System.Action(this.OnRewardedVideoAdRewarded), new System.Action(OnClosedVideoReward), 
				new System.Action(this.OnFailedVideoReward), "EndGameBonus");                  
        }

        /// <summary>
        /// ContextMenu lets this handler be run from the component's Inspector menu under the given
        /// label.
        /// </summary>
        [ContextMenu("OnCloseVideoReward")]
        private void OnRewardedVideoAdRewarded()
        {
            // Hiding the button first limits the reward to one claim from this button.
            this.btnVideoReward.SetActive(false);

            // Credits the same amount again and doubles the shown total: with totalGainGold at
            // 102, another 102 is added and the text reads 204.
            int goldReward = this.totalGainGold;
            GameInit.Instance.GameDataManager.PlayerInGameAsset.ModifyAsset(AssetId.GOLD_ID, goldReward, true);
            this.totalGainGold += goldReward;

            // The text is replaced with the plain doubled total, dropping the base-plus-bonus
            // format set in ShowGoldResult.
            this.textGold.text = this.totalGainGold.ToString();
            AnalyticsManager.LogAdsShowSuccess(AnalyticsManager.adsEndGame);
            ScreenCover.ShowToast("Gold x2");
        }

        private void OnFailedVideoReward()
        {
            // A failed video hides the button too, so no retry is offered on this screen.
            this.btnVideoReward.SetActive(false);
            ScreenCover.ShowToast("Video Reward Failed!");
        }
        private void OnClosedVideoReward()
        {
            // Closing before the ad finished only shows a toast; this path credits no gold.
            if (!Services.AdsManager.IsAdsEnded)
            {
                ScreenCover.ShowToast("Video Reward Skipped!");
            }
        }

        private void OnDisable()
        {
            // Runs whenever the canvas is disabled, including when the scene unloads.
            CcClass.post_hind_banner(0, 0L);
        }

        /// <summary>
        /// Serializable so that each score-source row (its container, its name text and its bonus
        /// text) can be assigned in the Inspector.
        /// </summary>
        [System.Serializable]
        public struct SSourceScoreBonusUI
        {
            public GameObject slot;
            public Text textSource;
            public Text scoreBonus;
        }
    }
}
