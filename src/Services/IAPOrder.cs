namespace Services
{
    /// <summary>
    /// A buyer waiting for a purchase: InappPurchaseManager answers with a PurchasingResult number.
    /// </summary>
    public interface IAPOrder
    {
        void ReceiveResult(int resultCode);
    }

    /// <summary>
    /// SUCCESS must be 0: the shop and hero screen test the code against 0.
    /// </summary>
    public enum PurchasingResult
    {
        SUCCESS = 0,
        FAIL
    }
}
