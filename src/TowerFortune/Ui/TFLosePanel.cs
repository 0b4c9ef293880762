/*
 * Lose popup offering two ways to continue: spending the database's play-on resource or watching a
 * video ad. Each way publishes TFPlayOnEvent and hides the panel. Closing asks the player to
 * confirm giving up, which hides the panel and tells the TFManager singleton. A looping card
 * rotation plays only while the panel is enabled.
 */
using ActorSpace;
using Common.Utilities;
using DG.Tweening;
using Inventory;
using Services;
using Publish.Common.Popups;
using UI.Common.Popups;
using UniRx;
using UnityEngine;
using UnityEngine.UI;
using static ScriptableObjectData;

namespace TowerFortune.Ui
{
    public class TFLosePanel : BasePopup
    {
        [SerializeField] private Text gemValue;
        [SerializeField] private RectTransform cardTransform;

        private TFManager manager;
        private DG.Tweening.Tweener shakeTweener;

        protected override void Awake()
        {
            base.Awake();
            manager = Singleton<TFManager>.Instance;
            
            // Built once here. It loops forever (-1) as a yoyo toward 10 degrees on z, and
            // OnEnable and OnDisable only play and pause it.
            shakeTweener = cardTransform.DOLocalRotate(new Vector3(0, 0, 10), 0.7f)
                .SetLoops(-1, DG.Tweening.LoopType.Yoyo)
                .SetId("CardRotate");
        }

        private void OnEnable()
        {
            Refresh();
            shakeTweener.Play();
        }

        private void OnDisable()
        {
            shakeTweener.Pause();
        }

        private void ShowPopupGiveUpConfirm()
        {
            MessageBroker.Default.Publish(new ShowConfirmPopupEvent("You'll lost all reward if you give up!. \nAre you sure?", GiveUp));
        }

        private void ShowPlayOnConfirm()
        {
            Item Resource = manager.GetDatabase().ResourceToPlayOn;
            // The confirm popup calls PlayOn only if the player accepts. The shown cost is the
            // same database item that PlayOn spends.
            MessageBroker.Default.Publish(new ShowConfirmPopupEvent($"Use {Resource.value} Gem to play on?", PlayOn));
        }

        private void GiveUp()
        {
            gameObject.SetActive(false);
            manager.OnGiveUp();
        }

        private void Refresh()
        {
            gemValue.text = $"{manager.GetDatabase().ResourceToPlayOn.value}";
        }

        private void PlayOn()
        {
            var resource = manager.GetDatabase().ResourceToPlayOn;
            // Charges and resumes only when the player holds enough of the resource; otherwise the
            // panel stays open.
            if (GameInit.Instance.GameDataManager.PlayerInGameAsset.IsAssetAvailable(resource, true))
            {
                // The cost is applied as a negative change, so a value of 5 removes 5 of that
                // asset.
                GameInit.Instance.GameDataManager.PlayerInGameAsset.ModifyAsset(resource.id, -resource.value);
                MessageBroker.Default.Publish(new TFPlayOnEvent());
                gameObject.SetActive(false);
            }
        }

        public void ShowAds()
        {
            AdsManager.ShowVideoAds(OnWatchVideoComplete, null, null, "TowerFortune");
        }

        /// <summary>
        /// The ad path resumes play without charging the resource, then logs the successful ad.
        /// </summary>
        private void OnWatchVideoComplete()
        {
            MessageBroker.Default.Publish(new TFPlayOnEvent());
            gameObject.SetActive(false);
            AnalyticsManager.LogAdsShowSuccess(AnalyticsManager.adsTowerFortune);
        }

        /// <summary>
        /// Closing does not give up at once; it routes through the confirmation popup.
        /// </summary>
        protected override void OnCloseClick()
        {
            ShowPopupGiveUpConfirm();
        }

        protected override void OnConfirmClicked()
        {
            ShowPlayOnConfirm();
        }
    }
}
