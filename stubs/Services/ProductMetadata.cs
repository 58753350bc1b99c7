// Stand-in for UnityEngine.Purchasing.ProductMetadata: a product's price text and amount, as the billing service gives them.
namespace UnityEngine.Purchasing
{
    public class ProductMetadata
    {
        public string localizedPriceString { get; }
        public decimal localizedPrice { get; }

        public ProductMetadata(string priceString, decimal price)
        {
            localizedPriceString = priceString;
            localizedPrice = price;
        }
    }
}
