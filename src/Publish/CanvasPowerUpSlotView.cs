/*
 * Shows one shop slot for the EPowerUp set in the Inspector. Awake loads the item config once and
 * shows its icon and price. OnEnable refreshes the buttons from the owned count each time the slot
 * appears. Buying costs gems, adds one to the count, marks the item as carried and redraws the
 * slot. Passive items show a Use button. MAGNET, DOUBLEGOLD and DOUBLESCORE are marked in use, and
 * also carried, as soon as they are displayed with a positive count.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace Publish
{
    public class CanvasPowerUpSlotView : MonoBehaviour
    {
        [SerializeField] private EPowerUp powerUp;
        [SerializeField] private Image icon;
        [SerializeField] private GameObject buttonBuy;
        [SerializeField] private GameObject buttonUse;
        [SerializeField] private Text txtPrice;
        [SerializeField] private GameObject coverUsing;
        private PowerUpItem powerUpItem;

        private void Awake()
        {
            powerUpItem = ScriptableObjectData.ManualPowerUpData.GetPowerUpItem(powerUp);
            ShowPowerUpItemConfigData();
        }

        private void OnEnable()
        {
            ShowPowerUpItemPlayerData();
        }

        private void ShowPowerUpItemConfigData()
        {
            icon.sprite = powerUpItem.icon;
            txtPrice.text = powerUpItem.price.ToString();
        }

        private void ShowPowerUpItemPlayerData()
        {
            int available = GameInit.Instance.GameDataManager.BoughtPowerUpData.GetPowerUpItemValue(powerUp);
            // A count of zero or less shows only the Buy button.
            if (available <= 0)
            {
                buttonBuy.SetActive(true);
                buttonUse.SetActive(false);
                coverUsing.SetActive(false);
            }
            else
            {
                switch (powerUp)
                {
                    case EPowerUp.PLUSHEALTH:
                    case EPowerUp.JETPACK:
                    case EPowerUp.REDUCECOOLDOWN:
                        // These three items wait for the player to press Use.
                        SetAsAvailableToUse();
                        break;
                    case EPowerUp.MAGNET:
                    case EPowerUp.DOUBLEGOLD:
                    case EPowerUp.DOUBLESCORE:
                        if (GameInit.Instance.GameDataManager.BoughtPowerUpData.GetPowerUpItemValue(powerUp) > 0)
                        {
                            SetAsInUse();
                        }
                        break;
                    default:
                        // Any EPowerUp value not listed above throws, so every new value needs a
                        // case here.
                        throw new ArgumentOutOfRangeException();
                }
                
            }
        }

        /// <summary>
        /// The Use button is hidden first. If the count is no longer positive, the slot shows
        /// neither button until the next refresh.
        /// </summary>
        public void OnUseClicked()
        {
            buttonUse.SetActive(false);
            int available = GameInit.Instance.GameDataManager.BoughtPowerUpData.GetPowerUpItemValue(powerUp);
            if (available > 0)
            {
                SetAsInUse();
            }
        }

        public void OnBuyClicked()
        {
            bool available =
                GameInit.Instance.GameDataManager.PlayerInGameAsset.IsAssetAvailable(AssetId.GEM_ID, powerUpItem.price);
            if (available)
            {
                GameInit.Instance.GameDataManager.PlayerInGameAsset.ModifyAsset(AssetId.GEM_ID, -powerUpItem.price);
                GameInit.Instance.GameDataManager.BoughtPowerUpData.ModifyPowerUpItem(powerUp, 1);
                // A purchase marks the item as carried right away, even for passive items that
                // still show a Use button.
                GameInit.Instance.GameDataManager.BoughtPowerUpData.AddCarryPowerUp(powerUp);
                ShowPowerUpItemPlayerData();
            }
        }

        private void SetAsInUse()
        {
            buttonBuy.SetActive(false);
            buttonUse.SetActive(false);
            coverUsing.SetActive(true);
            // Besides changing the buttons, this records the power-up as carried. Because OnEnable
            // calls it for auto items, merely opening the slot marks them carried.
            GameInit.Instance.GameDataManager.BoughtPowerUpData.AddCarryPowerUp(powerUp);
        }

        private void SetAsAvailableToUse()
        {
            buttonBuy.SetActive(false);
            buttonUse.SetActive(true);
            coverUsing.SetActive(false);
        }
    }
}
