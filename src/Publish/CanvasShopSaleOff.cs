/*
 * Sale-off panel that pages through sale items and sells them through in-app purchase.
 * listSaleItem and listOffSymbol must stay index-aligned, because navigation and removal use one
 * index for both lists, and onSymbol is moved onto the current item's marker. Each SaleOffItem
 * removes itself at Start if the hero it sells is already available. A successful purchase removes
 * the bought item, unlocks its hero and dispatches SaleOffItemUnlockedEvent. The panel opens when
 * a notification flag forces it, at Start or when the app regains focus.
 */
using System;
using System.Collections.Generic;
using Common.Utilities;
using GameEvent;
using Services;
using UnityEngine;
using UnityEngine.Events;

namespace Publish
{
    public class CanvasShopSaleOff : MonoBehaviour, IAPOrder
    {
        [SerializeField] List<GameObject> listSaleItem;
        [SerializeField] List<RectTransform> listOffSymbol;
        [SerializeField] RectTransform onSymbol;

        [SerializeField] UnityEvent activateEvent;
        /// <summary>
        /// Index of the visible item, used in both listSaleItem and listOffSymbol.
        /// </summary>
        int currentItemIndex;

        [SerializeField] int returnCountToShow;

        [SerializeField] CanvasGroup canvasGroup;
        /// <summary>
        /// Stored by BuySaleItem and read again when ReceiveResult arrives.
        /// </summary>
        SaleOffType processingSaleOffType;
        GameObject requestedSaleOffItem;

        public List<GameObject> ListSaleItem {
            get {return listSaleItem;}
            set {listSaleItem = value;}
        }

        void Start() {
            // Any exception while reading the notification flag is swallowed, and Start goes on to
            // count the return.
            try {
                if (NotificationManager.Instance.notificationRewardData.isForceShowSaleOffPanel) {
                    ForceShowSaleOffPanel();
                    return;
                }
            } catch {
                
            }
            
            // A forced show returns above, so that visit is not counted.
            GameInit.Instance.GameDataManager.GameStatistics.MainMenuReturnCounter += 1;
        }
        
        public void ForwardItem() {
            listSaleItem[currentItemIndex].SetActive(false);
            currentItemIndex += 1;
            // Wraps past the end. With 3 items, index 2 becomes 3 % 3 = 0.
            currentItemIndex %= listSaleItem.Count;
            listSaleItem[currentItemIndex].SetActive(true);
            onSymbol.position = listOffSymbol[currentItemIndex].position;
        }

        public void BackwardItem() {
            listSaleItem[currentItemIndex].SetActive(false);
            currentItemIndex -= 1;
            // Going back from index 0 wraps to the last item.
            if (currentItemIndex < 0) {
                currentItemIndex = listSaleItem.Count - 1;
            }
            listSaleItem[currentItemIndex].SetActive(true);
            onSymbol.position = listOffSymbol[currentItemIndex].position;
        }

        public void ClosePanel() {
            GetComponent<Animator>().Play(HashAnim.hashHideCanvas);
        }

        public void DeactivatePanel() {
            canvasGroup.interactable = false;
            canvasGroup.blocksRaycasts = false;
        }

        public void ActivatePanel() {
            if (listSaleItem.Count > 0) {
                listSaleItem[0].SetActive(true);
                onSymbol.position = listOffSymbol[0].position;
                GetComponent<Animator>().Play(HashAnim.hashShowCanvas);
                activateEvent.Invoke();
            } else {
                // With no items left, the panel object is destroyed instead of shown.
                Destroy(this.gameObject);
            }
        }

        //Remove item that be checked
        public void RemoveSpecificItem(GameObject saleItem) {
            // The item and its marker are removed at the same index. The index then resets to 0
            // and ForwardItem runs, so with two items left index 1 is shown, and with one left 1 %
            // 1 = 0 shows it.
            int index = listSaleItem.IndexOf(saleItem);
            listSaleItem[index].SetActive(false);
            listSaleItem.RemoveAt(index);
            listOffSymbol[index].gameObject.SetActive(false);
            listOffSymbol.RemoveAt(index);
            if (listSaleItem.Count > 0) {
                currentItemIndex = 0;
                ForwardItem();
            } else {
                // Removing the last item plays the hide animation.
                ClosePanel();
            }
        }

        void OnApplicationFocus(bool focusStatus) {
            try {
                if (focusStatus) {
                    if (NotificationManager.Instance.notificationRewardData.isForceShowSaleOffPanel) {
                        ForceShowSaleOffPanel();
                    }
                }                
            } catch {
                
            }
        }

        public void ForceShowSaleOffPanel() {
            // ActivatePanel runs 0.5 seconds later. The flag is cleared at once, so another focus
            // event does not schedule it again.
            Invoke("ActivatePanel", 0.5f);
            NotificationManager.Instance.notificationRewardData.isForceShowSaleOffPanel = false;
        }

        public void BuySaleItem(SaleOffType saleOffType, GameObject itemObject) {
            processingSaleOffType = saleOffType;
            requestedSaleOffItem = itemObject;
            // The panel passes itself as the IAPOrder for this purchase.
            InappPurchaseManager.BuyItem(processingSaleOffType, this);
        }
        
        public void SuccessUnlockSalePack() {
            // HERO2 to HERO6 unlock character IDs 1 to 5. GOLD and STAMINA grant nothing here, and
            // any other value throws.
            switch (processingSaleOffType) {
                case SaleOffType.HERO2:
                    GameInit.Instance.GameDataManager.UnlockCharacter(1);
                    break;
                case SaleOffType.HERO3:
                    GameInit.Instance.GameDataManager.UnlockCharacter(2);
                    break;
                case SaleOffType.HERO4:
                    GameInit.Instance.GameDataManager.UnlockCharacter(3);
                    break;
                case SaleOffType.HERO5:
                    GameInit.Instance.GameDataManager.UnlockCharacter(4);
                    break;
                case SaleOffType.HERO6:
                    GameInit.Instance.GameDataManager.UnlockCharacter(5);
                    break;
                case SaleOffType.GOLD:
                    break;
                case SaleOffType.STAMINA:
                    break;
                default:
                    throw new ArgumentOutOfRangeException();
            }
            // A hero pack counts toward the unlock quest, as the other hero unlocks do.
            if (processingSaleOffType < SaleOffType.GOLD) {
                GameInit.Instance.GameDataManager.GameStatistics.CharacterUnlocked += 1;
            }
            Singleton<EventDispatcher>.Instance.Dispatch(new SaleOffItemUnlockedEvent());
        }

        public void ReceiveResult(int resultCode) {
             switch (resultCode) {
                case (int)PurchasingResult.SUCCESS:
                    // The unlock happens even when no item object was recorded. Only the removal
                    // is skipped.
                    if (requestedSaleOffItem != null) {
                        RemoveSpecificItem(requestedSaleOffItem);
                    }
                    SuccessUnlockSalePack();
                    break;
                case (int)PurchasingResult.FAIL:
                    //Do nothing...
                    break;
            }
        }
    }

    /// <summary>
    /// One sale entry. It starts hidden and leaves the panel if its hero is already available. Gold
    /// and stamina entries are never removed here.
    /// </summary>
    public class SaleOffItem : MonoBehaviour {
        [SerializeField] CanvasShopSaleOff canvasSaleOff;

        [SerializeField] SaleOffType saleOffType;
        void Start() {
            // Starts inactive. The panel turns on the current item through ActivatePanel and
            // navigation.
            gameObject.SetActive(false);
            switch (saleOffType) {
                case SaleOffType.HERO2:
                    if (GameInit.Instance.GameDataManager.GetCharacterData(1).Available) {
                        canvasSaleOff.RemoveSpecificItem(gameObject);
                    }

                    break;
                case SaleOffType.HERO3:
                    if (GameInit.Instance.GameDataManager.GetCharacterData(2).Available) {
                        canvasSaleOff.RemoveSpecificItem(gameObject);
                    }
                    break;
                case SaleOffType.HERO4:
                    if (GameInit.Instance.GameDataManager.GetCharacterData(3).Available) {
                        canvasSaleOff.RemoveSpecificItem(gameObject);
                    }
                    break;
                case SaleOffType.HERO5:
                    if (GameInit.Instance.GameDataManager.GetCharacterData(4).Available) {
                        canvasSaleOff.RemoveSpecificItem(gameObject);
                    }
                    break;
                case SaleOffType.HERO6:
                    if (GameInit.Instance.GameDataManager.GetCharacterData(5).Available) {
                        canvasSaleOff.RemoveSpecificItem(gameObject);
                    }

                    break;
                case SaleOffType.GOLD:
                    break;
                case SaleOffType.STAMINA:
                    break;
            }
        }

        public void BuyItem() {
            // Sends its own object, so the panel can remove it after a successful purchase.
            canvasSaleOff.BuySaleItem(saleOffType, gameObject);
        }
    }
}
