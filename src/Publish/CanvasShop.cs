/*
 * Handles the shop menu: it credits gold, stamina and gems to the player's in-game assets and
 * plays a notification sound for the direct grants. For store purchases, BuyItem records which
 * product key is pending and hands itself to the in-app purchase manager as the order callback.
 * The purchase manager later calls ReceiveResult, which reads that recorded key to decide what to
 * credit. It also reacts to menu-switch callbacks by showing or hiding this canvas.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Purchasing;

namespace Publish
{
    public class CanvasShop : MenuCanvas, Services.IAPOrder
    {
        /// <summary>
        /// The product key of the purchase in progress, read by ReceiveResult. Only one key is
        /// kept, so a second BuyItem before the first result arrives replaces it.
        /// </summary>
        private string processingItemKey;

        public void GetMoreGold(int count)
        {
            GameInit.Instance.GameDataManager.PlayerInGameAsset.ModifyAsset(AssetId.GOLD_ID, count, true);
            SoundManager.Instance.MakeSFXUISound(ESFXUI.NOTIFICATION);

        }

        public void GetMoreStamina(int count)
        {
            GameInit.Instance.GameDataManager.PlayerInGameAsset.ModifyAsset(AssetId.STAMINA_ID, count, true);
            SoundManager.Instance.MakeSFXUISound(ESFXUI.NOTIFICATION);
        }

        /// <summary>
        /// Shows the canvas when the callback names this canvas and hides it when it names any
        /// other. The isShowing flag makes repeated callbacks for the same state do nothing.
        /// </summary>
        protected override void InvokeCanvasCallback(EMenuCanvas canvas)
        {
            if (thisCanvas == canvas)
            {
                if (isShowing == false)
                {
                    isShowing = true;
                    // The show animation starts after delayShow instead of immediately.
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

        public void BuyItem( string itemKey )
        {
            // The key is stored before the purchase call so that it is already set if the result
            // comes back straight away.
            processingItemKey = itemKey;
            Services.InappPurchaseManager.BuyItem(itemKey, this);
        }

        public void RestoreIAP()
        {
            Debug.Log("Restore IAP");
        }

        /// <summary>
        /// Only a result code of 0 grants anything. Any other code, or a key that has no case
        /// below, leaves the assets unchanged.
        /// </summary>
        public void ReceiveResult(int resultCode)
        {
            if( resultCode == 0)
            {
                switch (processingItemKey)
                {
                    case "PACKGOLD1":
                        GameInit.Instance.GameDataManager.PlayerInGameAsset.ModifyAsset(AssetId.GOLD_ID,5000, true);
                        break;
                    case "PACKGOLD2":
                        GameInit.Instance.GameDataManager.PlayerInGameAsset.ModifyAsset(AssetId.GOLD_ID, 12000, true);
                        break;
                    case "PACKGOLD3":
                        GameInit.Instance.GameDataManager.PlayerInGameAsset.ModifyAsset(AssetId.GOLD_ID, 35000, true);
                        break;
                    case "PACKGOLD4":
                        GameInit.Instance.GameDataManager.PlayerInGameAsset.ModifyAsset(AssetId.GOLD_ID, 60000, true);
                        break;
                    case "PACKGOLD5":
                        GameInit.Instance.GameDataManager.PlayerInGameAsset.ModifyAsset(AssetId.GOLD_ID, 90000, true);
                        break;
                    case "PACKGOLD6":
                        GameInit.Instance.GameDataManager.PlayerInGameAsset.ModifyAsset(AssetId.GOLD_ID, 250000, true);
                        break;
                    case "PACKGOLD7":
                        GameInit.Instance.GameDataManager.PlayerInGameAsset.ModifyAsset(AssetId.GOLD_ID, 250000, true);
                        GameInit.Instance.GameDataManager.PlayerInGameAsset.ModifyAsset(AssetId.GEM_ID, 500, true);
                        break;
                    // The PACKSTAMINA keys credit GEM_ID, not STAMINA_ID.
                    case "PACKSTAMINA1":
                        GameInit.Instance.GameDataManager.PlayerInGameAsset.ModifyAsset(AssetId.GEM_ID, 100, true);
                        break;
                    case "PACKSTAMINA2":
                        GameInit.Instance.GameDataManager.PlayerInGameAsset.ModifyAsset(AssetId.GEM_ID, 500, true);
                        break;
                    case "PACKSTAMINA3":
                        GameInit.Instance.GameDataManager.PlayerInGameAsset.ModifyAsset(AssetId.GEM_ID, 1000, true);
                        break;
                    default:
                        break;
                }
            }
        }
    }
}
