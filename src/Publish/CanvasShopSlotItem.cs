/*
 * Fills a shop slot's price label from the store's localized product metadata for the pack named
 * in the inspector.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Purchasing;
using System.Globalization;

namespace Publish
{
    public class CanvasShopSlotItem : MonoBehaviour
    {
        [SerializeField]
        private string packName;

        [SerializeField]
        private Text textPrice;

        private void Awake()
        {
            ShowLocalizeText();
        }

        private void ShowLocalizeText()
        {
            ProductMetadata pm = Services.InappPurchaseManager.GetProductMetadata(packName);
            // If the store has no metadata for packName, the label keeps its existing text.
            if (pm != null)
            {
                decimal localizedPrice = pm.localizedPrice;
                string currency = pm.isoCurrencyCode;

                // The invariant culture fixes the separators. For example, currency "USD" with
                // price 1234.5 becomes "USD 1,234.5" inside the colour tag.
                string textPriceString = string.Format(CultureInfo.InvariantCulture, "<color=#FFD827FF>{0} {1:#,#.##}</color>", currency, localizedPrice);

                textPrice.text = textPriceString;

               
            }
        }

        public void BuyIapPackage()
        {
            
        }
    }
}
