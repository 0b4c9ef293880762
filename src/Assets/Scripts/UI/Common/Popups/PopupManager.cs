/*
 * Shows five kinds of popup in response to UniRx MessageBroker events, with one handler per event
 * type. Each handler spawns its popup prefab through TrashMan the first time it is needed, parents
 * it under the main canvas, caches its RectTransform and reuses that instance for later events. It
 * then asks ScreenCover to show the popup and fills in text, rewards and callbacks from the event.
 * Subscriptions and deferred refreshes share one CompositeDisposable, created in Awake, filled in
 * OnEnable and cleared in OnDisable, so the manager reacts only while enabled.
 */
using Assets.Scripts.ScriptableObjectData;
using UI.Common;
using UI.Common.Popups;
using UniRx;
using UnityEngine;
using Gameplay;
using Extensions;

namespace Assets.Scripts.UI.Common.Popups
{
    public class PopupManager : global::Common.Utilities.Singleton<PopupManager>
    {
        /// <summary>
        /// Prefab names, each appended to prefix_path to form the spawn path; for example, a value
        /// of Confirm spawns Prefabs/Popups/Confirm.
        /// </summary>
        [Space(10f)]
        [SerializeField]
        private string messagePopupPath;
        [SerializeField]
        private string confirmPopupPath;
        [SerializeField]
        private string rewardPopupPath;
        [SerializeField]
        private string tfFirstPopupPath;
        [SerializeField]
        private string rankRewardPopup;

        /// <summary>
        /// Cached popup instances, one per popup kind. Each stays null until the first matching
        /// event, and Unity's null check also treats a destroyed instance as null, so it gets
        /// spawned again.
        /// </summary>
        private RectTransform messagePopupRectTransform;
        private RectTransform confirmPopupRectTransform;
        private RectTransform rewardPopupRectTransform;
        private RectTransform tfFirstPopupRectTransform;
        private RectTransform rankRewardPopupRectTransform;


        /// <summary>
        /// Owns the event subscriptions and the pending one-frame refresh timers.
        /// </summary>
        private CompositeDisposable disposable;
        [SerializeField]
        private string prefix_path = "Prefabs/Popups/";
        #region mono
        /// <summary>
        /// Awake runs before OnEnable, so the disposable exists by the time the subscriptions are
        /// added to it.
        /// </summary>
        void Awake()
        {
            disposable = new CompositeDisposable();
        }

        void OnEnable()
        {
            // Each event struct type maps to exactly one handler below; publishing any other type
            // reaches none of them.
            MessageBroker.Default.Receive<ShowMessagePopupEvent>().Subscribe(OnShowMessagePopup).AddTo(disposable);
            MessageBroker.Default.Receive<ShowConfirmPopupEvent>().Subscribe(OnShowConfirmPopup).AddTo(disposable);
            MessageBroker.Default.Receive<ShowRewardPopupEvent>().Subscribe(OnShowRewardPopup).AddTo(disposable);
            MessageBroker.Default.Receive<ShowRankRewardPopupEvent>().Subscribe(OnShowRankRewardPopupEvent).AddTo(disposable);
            MessageBroker.Default.Receive<ShowTowerFortuneFirstPopup>().Subscribe(OnShowTFFirstPopup).AddTo(disposable);
        }

        /// <summary>
        /// Reward popup with no callback and no title set here; it shows the event's message and
        /// reward list.
        /// </summary>
        private void OnShowRankRewardPopupEvent(ShowRankRewardPopupEvent popupEvent)
        {
            if (rankRewardPopupRectTransform == null)
            {
                // Spawned only once; later events reuse this instance, so its previous content
                // stays until it is overwritten below.
                rankRewardPopupRectTransform = TrashMan.spawn(prefix_path + rankRewardPopup).GetComponent<RectTransform>();
                rankRewardPopupRectTransform.SetParentAndResetTransform(GameMainCanvas.Instance);
                // Centres the popup on the canvas after reparenting.
                rankRewardPopupRectTransform.localPosition = new Vector3(0f, 0f, 0f);
            }

            var rewardPopup = rankRewardPopupRectTransform.GetComponent<ShowRewardPopup>();
            ScreenCover.ShowUiElement(new UiElementShowUp(rankRewardPopupRectTransform, true, true, alpha: 230f));
            rewardPopup.SetRewardData(popupEvent.rewardList);
            // Refresh reads the list passed to SetRewardData, so the data must be set before the
            // deferred call fires; because the list is held by reference, changes made to it
            // before then also appear.
            rewardPopup.SetContent(popupEvent.message);
            //must wait 1 frame to update ui for now 
            Observable.TimerFrame(1).Subscribe(_ => rewardPopup.Refresh()).AddTo(disposable);
        }

        /// <summary>
        /// Shows the prefab as authored, since the event carries no data.
        /// </summary>
        private void OnShowTFFirstPopup(ShowTowerFortuneFirstPopup popupEvent)
        {
            if (tfFirstPopupRectTransform == null)
            {
                tfFirstPopupRectTransform = TrashMan.spawn(prefix_path + tfFirstPopupPath).GetComponent<RectTransform>();
                tfFirstPopupRectTransform.SetParentAndResetTransform(GameMainCanvas.Instance);
                tfFirstPopupRectTransform.localPosition = new Vector3(0f, 0f, 0f);
            }
            ScreenCover.ShowUiElement(new UiElementShowUp(tfFirstPopupRectTransform, true, true, alpha: 230f));

        }


        void OnShowRewardPopup(ShowRewardPopupEvent popupEvent)
        {
            if (rewardPopupRectTransform == null)
            {
                rewardPopupRectTransform = TrashMan.spawn(prefix_path + rewardPopupPath).GetComponent<RectTransform>();
                rewardPopupRectTransform.SetParentAndResetTransform(GameMainCanvas.Instance);
                rewardPopupRectTransform.localPosition = new Vector3(0f, 0f, 0f);
            }
            var rewardPopup = rewardPopupRectTransform.GetComponent<ShowRewardPopup>();
            ScreenCover.ShowUiElement(new UiElementShowUp(rewardPopupRectTransform, true, true, alpha: 230f));
            rewardPopup.SetRewardData(popupEvent.rewardList);
            // Every reward popup gets this same title, whatever the event holds.
            rewardPopup.SetTitle("观看广告即可获得,剩余次数");
            rewardPopup.SetContent(popupEvent.message);
            // Only the confirm callback is replaced; OnCancelAction keeps whatever value it had
            // before.
            rewardPopup.OnConfirmAction = popupEvent.confirmAction;
            //must wait 1 frame to update ui for now 
            Observable.TimerFrame(1).Subscribe(_ => rewardPopup.Refresh()).AddTo(disposable);
        }

        /// <summary>
        /// Both callbacks are overwritten on every event, so a null cancelAction removes any
        /// earlier one.
        /// </summary>
        void OnShowConfirmPopup(ShowConfirmPopupEvent popupEvent)
        {
            if (confirmPopupRectTransform == null)
            {
                confirmPopupRectTransform = TrashMan.spawn(prefix_path + confirmPopupPath).GetComponent<RectTransform>();
                confirmPopupRectTransform.SetParentAndResetTransform(GameMainCanvas.Instance);
                confirmPopupRectTransform.localPosition = new Vector3(0f, 0f, 0f);
            }
            var confirmPopup = confirmPopupRectTransform.GetComponent<Publish.Common.Popups.BasePopup>();
            ScreenCover.ShowUiElement(new UiElementShowUp(confirmPopupRectTransform, true, true, alpha: 230f));
            confirmPopup.SetContent(popupEvent.message);
            confirmPopup.OnConfirmAction = popupEvent.confirmAction;
            confirmPopup.OnCancelAction = popupEvent.cancelAction;
        }

        void OnShowMessagePopup(ShowMessagePopupEvent popupEvent)
        {
            if (messagePopupRectTransform == null)
            {
                messagePopupRectTransform = TrashMan.spawn(prefix_path + messagePopupPath).GetComponent<RectTransform>();
                messagePopupRectTransform.SetParentAndResetTransform(GameMainCanvas.Instance);
                messagePopupRectTransform.localPosition = new Vector3(0f, 0f, 0f);
            }
            var messagePopup = messagePopupRectTransform.GetComponent<Publish.Common.Popups.BasePopup>();
            ScreenCover.ShowUiElement(new UiElementShowUp(messagePopupRectTransform, true, true, alpha: 230f));
            messagePopup.SetContent(popupEvent.message);
            // Clearing first drops any cancel callback, so this popup runs only the event's
            // confirm action, which may be null.
            messagePopup.ClearAction();
            messagePopup.OnConfirmAction = popupEvent.confirmAction;
        }



        /// <summary>
        /// Clear disposes every subscription and pending refresh timer but keeps the composite
        /// usable, so the next OnEnable can subscribe again.
        /// </summary>
        void OnDisable()
        {
            disposable.Clear();
        }
        #endregion
    }
}
