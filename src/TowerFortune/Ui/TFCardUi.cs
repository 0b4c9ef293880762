/*
 * One card in the Tower Fortune row. It holds its slot index and a reward, where null marks the
 * losing card, and while face down a click publishes TFCardClickEvent. TFCanvas resets the card
 * and deals it to its slot. After a pick, PlayAnimationShowCard flips it and lifts and enlarges
 * the chosen card. On a winning pick it asks TFManager for the next floor one second later.
 */
using System;
using Common.Utilities;
using DG.Tweening;
using Extensions;
using Inventory;
using Publish.Common;
using Support;
using UI.Common.Popups;
using UniRx;
using UnityEngine;
using UnityEngine.UI;
using Random = UnityEngine.Random;

namespace TowerFortune.Ui
{
    public class TFCardUi : MonoBehaviour
    {
        [SerializeField]
        private ItemVisualUi rewardVisual;

        [SerializeField]
        private Image cardVisual;

        /// <summary>
        /// These are x positions for slots 0 to 3, indexed by cardPos, so cardPos must stay in that
        /// range.
        /// </summary>
        private float[] cardPosX = new float[] {-254.75f, -85.25f, 84.25f, 253.75f};
        private float cardPosY = 176;
        private float cardUnChosenPosY;
        /// <summary>
        /// The height the chosen card rises to. Cards that are not chosen drop to y 0.
        /// </summary>
        private float cardChosenPosY = 362;

        /// <summary>
        /// Index 0 is the face-down sprite, 1 a revealed reward and 2 the revealed losing card.
        /// </summary>
        [SerializeField]
        private Sprite[] stateSprites;

        [SerializeField]
        private Animator animator;

        public int cardPos;
        public Item reward;

        /// <summary>
        /// Once set, clicks are ignored until FlipDownCard clears the flag.
        /// </summary>
        private bool isUp;
        private CompositeDisposable disposable;
        private Tweener shakeTweener;
        

        private void Awake()
        {
            GetComponent<Button>().onClick.AddListener(OnCardClick);
            disposable = new CompositeDisposable();
            // This endless ±5 degree sway is built once and tagged so it can be started by id.
            // DOTween.Play with that id plays the tweens of every card at once.
            shakeTweener = transform.rectTransform().DOLocalRotate(new Vector3(0,0,5), 1).SetLoops(-1, LoopType.Yoyo)
	            .SetId("CardRotate");
        }

        public void OnCardClick()
        {
            // The click is ignored once the card has been revealed.
            if (!isUp)
            {
                MessageBroker.Default.Publish(new TFCardClickEvent(reward, cardPos));
            }
        }

        private void OnEnable()
        {
        }

        private void OnDisable()
        {
            // Clearing the subscriptions cancels a pending next-floor call if the card is disabled
            // within that second.
            transform.DOPause();
            disposable.Clear();
        }

        public void FlipUpCard()
        {
            rewardVisual.SetActive(reward != null);
            isUp = true;
            if (reward != null)
            {
                rewardVisual.itemData = reward;
                rewardVisual.Refresh(true);
                cardVisual.sprite = stateSprites[1];
            }
            else
            {
                cardVisual.sprite = stateSprites[2];
            }
        }

        public void FlipDownCard()
        {
            isUp = false;
            cardVisual.sprite = stateSprites[0];
            rewardVisual.SetActive(false);
        }

        public void SetActive(bool active)
        {
            gameObject.SetActive(active);
        }
        public void PlayAnimation(int animationId)
        {
        }

        public void PlayAnimationChiaBai()
        {
            transform.rectTransform()
	            .DOLocalMove(new Vector3(cardPosX[cardPos], cardPosY, 0), .2f)
	            .Play()
	            .OnComplete(() =>
	            {
		            // Finishing the deal move turns input back on, after Refresh turned it off.
		            GameEventSystem.Enable = true;
	            });
            transform.rectTransform().DOScale(Vector3.one, .2f).Play();
                
            //Start rotate
            shakeTweener.Play();
        }

        public void ResetPosition()
        {
	        // Cards start at half size at the centre of the row, and the deal grows them to full
	        // size over 0.2s.
	        transform.rectTransform().localScale = new Vector3(.5f, .5f, 0);
            transform.rectTransform().anchoredPosition3D = new Vector3(0, cardPosY, 0);
        }

        public void PlayAnimationShowCard(bool isChoosen = false, bool isLose = false)
        {
            isUp = true;
            float x = cardPosX[cardPos];

            // The chosen card goes to (0, 362). The others stay at their slot x and drop to y 0,
            // so slot 1 ends at (-85.25, 0).
            var targetPos = new Vector3(isChoosen ? 0 : x, isChoosen ? cardChosenPosY : 0, 0);
            
            // On a losing pick only the chosen card turns over, and the others stay face down. The
            // flip turns the card 80 degrees around y over 0.15s, then snaps back to flat and
            // shows its face.
            if (isChoosen || !isLose)
            {
                transform.rectTransform().DOLocalRotate(new Vector3(0, 80, 0), .15f, RotateMode.Fast).OnComplete(() =>
	            {
	                transform.rectTransform().eulerAngles = Vector3.zero;
	                FlipUpCard();
	                if (isLose)
	                {
		                // The losing card disappears and the lose panel is requested.
		                SetActive(false);
		                MessageBroker.Default.Publish(new TFShowLosePanel());
	                }
	                else if (isChoosen)
	                {
		                MessageBroker.Default.Publish(new TFShowWinPanel());
	                }
	            });
            }

            if (isChoosen)
            {
                transform.rectTransform()
                    .DOScale(new Vector3(1.5f, 1.5f, 1), .15f)
                    .Play();
            }

            // A winning pick advances the floor after one second. OnNextFloor then publishes
            // either a new floor or the end of the game, and TFCanvas handles both.
            if (isChoosen && !isLose)
            {
                Observable.Timer(TimeSpan.FromSeconds(1)).Subscribe((l) =>
                {
                    Singleton<TFManager>.Instance.OnNextFloor();
                }).AddTo(disposable);
            }

            transform.rectTransform().DOLocalMove(targetPos, .15f).SetEase(Ease.Linear);
            DOTween.Play("CardRotate");
        }

        public void PlayAniMationLac()
        {
            transform.rectTransform().DOLocalRotate(new Vector3(0, 0, 5), 1).From().SetLoops(-1, LoopType.Yoyo);
        }

        public void StopAnimation()
        {
            transform.rectTransform().DOPause();
        }
    }
}
