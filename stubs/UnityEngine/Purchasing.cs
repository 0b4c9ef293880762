// Stands in for Unity IAP's UnityEngine.Purchasing.ProductMetadata, and for the otherwise unused UnityEngine.Assertions.
namespace UnityEngine.Purchasing
{
    public class ProductMetadata
    {
        public ProductMetadata(string currencyCode, decimal price)
        {
            isoCurrencyCode = currencyCode;
            localizedPrice = price;
        }
        public string isoCurrencyCode { get; }
        public decimal localizedPrice { get; }
    }
}

namespace UnityEngine.Assertions
{
    public static class Assert { }
}
