/*
 * Screen for a Tower Fortune run. While enabled it listens to the game's messages. Refresh redraws
 * the floor number and the collected rewards, locks input and, after a short animation, publishes
 * TFChiaBai, which deals the cards: one empty losing card and the rest drawn from the floor's
 * rewards. A card click saves the reward or the loss through TFManager, and every card then plays
 * its reveal. TFCardUi then triggers the next floor or the lose panel. The finish, claim and
 * give-up paths end on the main canvas.
 */
using System;
using System.Collections.Generic;
using Common.Utilities;
using DG.Tweening;
using Extensions;
using Inventory;
using Publish;
using Publish.Common;
using Support;
using TowerFortune;
using TowerFortune.Ui;
using UIControlder;
using UI.Common.Popups;
using UniRx;
using UnityEngine;
using UnityEngine.UI;
using Random = UnityEngine.Random;

namespace TowerFortune.Ui
{
    public class TFCanvas : MenuCanvas
    {
        [SerializeField]
        private Text floorText;

        [SerializeField]
		private RectTransform rewardListContainer;

        [SerializeField]
		private GameObject rewardUiPrefab;

        /// <summary>
        /// RefreshCardReward gives rewards to all cards but one, so RewardPerRow must be at least
        /// the card count minus 1. TFCardUi has x positions for four slots only.
        /// </summary>
        [SerializeField]
        private List<TFCardUi> cardList;
        
        [Space(10)]
        [SerializeField]
        private TFLosePanel losePanel;
        
        [Space(10)]
        [SerializeField]
        protected RectTransform CanGatTransform;
        
        [Space(10)]
        [SerializeField]
        private TFWinPanel winPanel;
        
        [SerializeField]
        private ParticleSystem winParticle;

        
        private List<Item> currentItems;

        private TFManager manager;
        private CompositeDisposable disposable;

        private List<ItemVisualUi> rewardUiList;
        
        
        private void Awake()
        {
	        manager = Singleton<TFManager>.Instance;
	        disposable = new CompositeDisposable();
	        DOTween.Init();
	        //Init List UI
	        rewardUiList = rewardListContainer.GetListComponent<ItemVisualUi>();
        }

        private void OnEnable()
        {
            // Subscriptions and Refresh's pending timer all go into one container that is cleared
            // in OnDisable. They are set up again on each enable, and disabling cancels any deal
            // that is still waiting.
            MessageBroker.Default.Receive<TFCardClickEvent>().Subscribe(OnCardClicked).AddTo(disposable);
            MessageBroker.Default.Receive<TFPlayOnEvent>().Subscribe(OnContinuePlay).AddTo(disposable);
            MessageBroker.Default.Receive<TFGiveUpEvent>().Subscribe(OnGiveUp).AddTo(disposable);
            MessageBroker.Default.Receive<TFRefreshUi>().Subscribe(OnRefresh).AddTo(disposable);
            MessageBroker.Default.Receive<TFFinishGame>().Subscribe(OnFinishGame).AddTo(disposable);
            MessageBroker.Default.Receive<TFChiaBai>().Subscribe(StartShowCard).AddTo(disposable);
            MessageBroker.Default.Receive<TFKetThucChiaBai>().Subscribe(OnKetThucChiaBai).AddTo(disposable);
            MessageBroker.Default.Receive<TFStartNewFloor>().Subscribe(OnStartNewFloor).AddTo(disposable);
            MessageBroker.Default.Receive<TFShowLosePanel>().Subscribe(OnShowLosePanel).AddTo(disposable);
            MessageBroker.Default.Receive<TFShowWinPanel>().Subscribe(OnShowWinPanel).AddTo(disposable);
            Refresh();
            // Cards are hidden here and only reappear when the deal runs after Refresh's delay.
            ResetCardPos();
            AnalyticsManager.Scene_View("TowerFortune");
        }

        private void OnShowWinPanel(TFShowWinPanel tfShowWinPanel)
        {
	        // Stopping first makes a particle effect that is already playing start over from the
	        // beginning.
	        if (winParticle.isPlaying)
	        {
		        winParticle.Stop();
	        }
	        winParticle.Play();
        }

        private void OnShowLosePanel(TFShowLosePanel tfShowLosePanel)
        {
            losePanel.gameObject.SetActive(true);
        }

        private void OnStartNewFloor(TFStartNewFloor tfStartNewFloor)
        {
            ResetCardPos();
            Refresh();
        }

        private void OnKetThucChiaBai(TFKetThucChiaBai tfKetThucChiaBai)
        {
            // This undoes the input lock set in Refresh.
            GameEventSystem.Enable = true;
        }

        private void StartShowCard(TFChiaBai tfChiaBai)
        {
            RefreshCardReward();
        }

        private void OnFinishGame(TFFinishGame tfFinishGame)
        {
            // Confirming the popup calls ShowRewardPanel, which claims everything that was
            // collected.
            MessageBroker.Default.Publish(new ShowMessagePopupEvent("Congratulation!\n Claim Your Reward",
                ShowRewardPanel));
        }

        private void OnDisable()
        {
            disposable.Clear();
        }
        
        private void OnGiveUp(TFGiveUpEvent tfGiveUpEvent)
        {
            //Open Main scene
            SwitchToCanvas((int)EMenuCanvas.Main);
        }
        
        private void OnRefresh(TFRefreshUi tfRefreshUi)
        {
            Refresh();
            RefreshCardReward();
        }
        
        private void OnContinuePlay(TFPlayOnEvent tfPlayOnEvent)
        {
            RefreshCardReward(true);
        }
        
        private void OnCardClicked(TFCardClickEvent @event)
        {
            //If lose
            bool isLose = @event.item == null;
            // RefreshCardReward leaves exactly one card with a null reward, and that card means
            // the player lost.
            if (isLose)
            {
                manager.SetLose();
            }
            else
            {
                manager.SaveReward(@event.item);
            }
            foreach (var card in cardList)
            {
                // Every card reveals itself. Only the clicked slot counts as chosen, and all cards
                // receive the loss flag.
                card.PlayAnimationShowCard(card.cardPos == @event.pos, isLose);
            }
        }

        public void OnClaimReward()
        {
            manager.OnClaimReward();
        }

        public void OpenConfirmClaimRewardPopup()
        {
	        var reward = manager.CurrentReward();
	        // The claim prompt appears only when something was collected. Otherwise only an exit
	        // is offered.
	        if (reward.Count > 0)
	        {
	            MessageBroker.Default.Publish(new ShowConfirmPopupEvent("You want to claim all rewards now?", ShowRewardPanel, null));
	        }
	        else
	        {
		        MessageBroker.Default.Publish(new ShowConfirmPopupEvent("You want to exit?", OnBack, null));
	        }
        }

        public void ShowRewardPanel()
        {
            // The popup is given the reward list before OnClaimReward. Because the manager
            // replaces that list instead of clearing it, the popup still holds the items.
            MessageBroker.Default.Publish(new ShowRewardPopupEvent(string.Empty, manager.CurrentReward(), OnBack));
            OnClaimReward();
        }

	    public void OnBack()
	    {
		    //Show Menu Canvas;
		    SwitchToCanvas((int)EMenuCanvas.Main);
	    }

        public void Refresh()
        {
            var currentFloor = manager.CurrentFloor();
            floorText.text = $"{currentFloor}";
            var currentFloorRewards = manager.CurrentReward();

            var rewardAmount = currentFloorRewards.Count;
            var currentUiListCount = rewardUiList.Count;
            // The pool of slots only grows. For example, with 3 slots and 5 rewards, 2 slots are
            // added, and the hiding loop below deals with any surplus.
            if (rewardAmount > currentUiListCount)
            {
	            Debug.Log("Missing " + (rewardAmount - currentUiListCount) + " slots");
	            rewardUiList.AddRange(TrashMan.AddMissingItem<Item, ItemVisualUi>(currentFloorRewards, rewardUiList,
		            rewardUiPrefab, rewardListContainer));
            }

            for (var index = 0; index < rewardUiList.Count; index++)
            {
                rewardUiList[index].SetActive(index < rewardAmount);
                if (index < rewardAmount)
                {
	                rewardUiList[index].itemData = currentFloorRewards[index];
	                rewardUiList[index].Refresh(false);
                }
            }
            rewardListContainer.GetComponent<UpdateScrollSize>().UpdateVerticleLayout(false);
            
            // Input stays off until a card finishes its deal move or TFKetThucChiaBai arrives.
            GameEventSystem.Enable = false;
            Observable.Timer(TimeSpan.FromSeconds(.3f)).Subscribe((l) =>
            {
	            // The rotation goes there and back: 2 yoyo loops of 0.15s each. That makes about
	            // 0.6s in total after the 0.3s timer before TFChiaBai starts the deal.
	            CanGatTransform.DOLocalRotate(new Vector3(0, 0, 0), .15f, RotateMode.Fast)
		            .SetLoops(2,
			            LoopType.Yoyo)
		            .SetEase(Ease.Linear)
		            .OnComplete(() =>
		            {
			            Debug.Log("Chi bai di em");
			            MessageBroker.Default.Publish(new TFChiaBai());
		            }).Play();
            }).AddTo(disposable);
        }

        public void ResetCardPos()
        {
            cardList.ForEach(card =>
            {
                card.ResetPosition();
                card.SetActive(false);
            });
        }

        public void RefreshCardReward(bool isPlayOn = false)
        {
            var currentFloor = manager.CurrentFloor();
            currentItems = manager.GetFloorReward(currentFloor);
            var itemNumber = cardList.Count;
            // This index picks the losing card. For example, with 4 cards and chosenCard 2, cards
            // 0, 1 and 3 get rewards 0, 1 and 2.
            int chosenCard = Random.Range(0, itemNumber);
            int currentReward = 0;
            for (int i = 0; i < itemNumber; i++)
            {
	            cardList[i].ResetPosition();
	            cardList[i].cardPos = i;
                if (i == chosenCard)
                {
                    cardList[i].reward = null;
                    // When play continues, the losing card is hidden, so only reward cards can be
                    // picked.
                    cardList[i].SetActive(!isPlayOn);
                }
                else
                {
                    cardList[i].SetActive(true);
                    cardList[i].reward = currentItems[currentReward++];
                }
                // Each card is turned face down before it is dealt again, which clears the
                // previous reveal and unblocks clicks.
                cardList[i].FlipDownCard();
                cardList[i].PlayAnimationChiaBai();
            }
        }
    }
}
