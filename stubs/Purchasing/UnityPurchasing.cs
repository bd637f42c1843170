// Stand-in for the billing SDK (UnityEngine.Purchasing): UnityPurchasing, opens the stand-in store a frame later
using System.Text.RegularExpressions;

namespace UnityEngine.Purchasing
{
    public class UnityPurchasing
    {
        public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
        {
            Product[] products = builder.products.ConvertAll(d => new Product(d, new ProductMetadata(Price(d.id)))).ToArray();
            StoreStandIn store = new StoreStandIn(listener, new ProductCollection(products));
            EngineHost.NextFrame(() => listener.OnInitialized(store, store));
        }

        // The price is the one the id ends with ("..._4_99" is 4.99); 0.99 when it names none.
        static decimal Price(string id)
        {
            MatchCollection prices = Regex.Matches(id, @"(\d+)_(\d\d)");
            if (prices.Count == 0) return 0.99m;
            Match last = prices[prices.Count - 1];
            return decimal.Parse(last.Groups[1].Value) + decimal.Parse(last.Groups[2].Value) / 100m;
        }
    }
}
