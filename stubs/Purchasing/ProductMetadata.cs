// Stand-in for the billing SDK (UnityEngine.Purchasing): ProductMetadata, a product's price as the store shows it
namespace UnityEngine.Purchasing
{
    public class ProductMetadata
    {
        internal ProductMetadata(decimal localizedPrice)
        {
            this.localizedPrice = localizedPrice;
            localizedPriceString = "$" + localizedPrice.ToString(System.Globalization.CultureInfo.InvariantCulture);
            isoCurrencyCode = "USD";
        }

        public decimal localizedPrice { get; private set; }
        public string localizedPriceString { get; private set; }
        public string isoCurrencyCode { get; private set; }
    }
}
