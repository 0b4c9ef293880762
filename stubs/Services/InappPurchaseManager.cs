// Stands in for the game's in-app billing service. No payment is ever taken: every purchase answers
// PurchasingResult.FAIL, except the one right after a test's own call to SucceedNextPurchase().
// Product metadata is made from the product id.
using UnityEngine.Purchasing;

namespace Services
{
    public static class InappPurchaseManager
    {
        private static bool succeedNextPurchase;

        public static void SucceedNextPurchase()
        {
            succeedNextPurchase = true;
        }

        public static void BuyItem(string itemKey, IAPOrder order)
        {
            order.ReceiveResult(Answer());
        }

        public static void BuyItem(SaleOffType saleOffType, IAPOrder order)
        {
            order.ReceiveResult(Answer());
        }

        /// <summary>
        /// A pack ending in n (PACKGOLD3) costs n dollars less a cent; other ids cost 0.99.
        /// </summary>
        public static ProductMetadata GetProductMetadata(string productId)
        {
            productId = productId ?? string.Empty;
            int digits = productId.Length;
            while (digits > 0 && char.IsDigit(productId[digits - 1]))
            {
                digits--;
            }

            int number = digits < productId.Length ? int.Parse(productId.Substring(digits)) : 1;
            decimal price = number - 0.01m;
            return new ProductMetadata("USD", price);
        }

        private static int Answer()
        {
            bool paid = succeedNextPurchase;
            succeedNextPurchase = false;
            return (int)(paid ? PurchasingResult.SUCCESS : PurchasingResult.FAIL);
        }
    }
}
