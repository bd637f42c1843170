/*
 * Holds the fixed product list, with each product's list price, string-table keys and coin count,
 * plus a cache of store-localised price strings keyed by product id. InitLocalizedPrice fills that
 * cache from the store's products. GetLocalizedPrice prefers a non-empty cached string, else the
 * matching item's list price, else empty. Titles and descriptions are looked up through MultiUtils
 * on each call, so they follow the current language.
 */
using System.Collections.Generic;
using UnityEngine.Purchasing;

/// <summary>
/// The store's products (ids as IAPManager grants them), their string-table keys, and their
/// prices: the store's localized ones once it has started, else the list price.
/// </summary>
public static class IAPConfig
{
    public class IAPItem
    {
        public string id;
        /// <summary>Empty: the same id on every store.</summary>
        public string id_ios = string.Empty;
        public ProductType type;
        /// <summary>String-table key; a coin product's title starts with its coins.</summary>
        public string title;
        /// <summary>String-table key; empty for no description.</summary>
        public string desc;
        public int coins;
        public string price;

        public IAPItem(string id, ProductType type, int coins, string title, string desc, string price)
        {
            this.id = id;
            this.type = type;
            this.coins = coins;
            this.title = title;
            this.desc = desc;
            this.price = price;
        }

        public string GetTitle()
        {
            // The coin count goes before the translated key, e.g. 240 with "str_coins" gives "240
            // " plus the text; a product with 0 coins shows the bare text.
            return coins > 0 ? coins + " " + MultiUtils.GetString(title) : MultiUtils.GetString(title);
        }

        public string GetDesc()
        {
            return MultiUtils.GetString(desc);
        }
    }

    public static readonly List<IAPItem> itemList = new List<IAPItem>()
    {
        new IAPItem("remove_ads_1_99", ProductType.NonConsumable, 0, "str_Removeads", "", "$1.99"),
        new IAPItem("240_coins_1_99", ProductType.Consumable, 240, "str_coins", "", "$1.99"),
        new IAPItem("660_coins_4_99", ProductType.Consumable, 660, "str_coins", "", "$4.99"),
        new IAPItem("660_coins_no_ads_4_99", ProductType.NonConsumable, 660, "str_coins", "str_Noads", "$4.99"),
        new IAPItem("1440_coins_9_99", ProductType.Consumable, 1440, "str_coins", "", "$9.99"),
        new IAPItem("1440_coins_no_ads_9_99", ProductType.NonConsumable, 1440, "str_coins", "str_Noads", "$9.99"),
        new IAPItem("3120_coins_19_99", ProductType.Consumable, 3120, "str_coins", "", "$19.99"),
        new IAPItem("3120_coins_no_ads_19_99", ProductType.NonConsumable, 3120, "str_coins", "str_Noads", "$19.99"),
        new IAPItem("240_coins_0_99_discount", ProductType.Consumable, 240, "str_coins", "str_Limitedoffer", "$0.99"),
        new IAPItem("480_coins_1_99_discount", ProductType.Consumable, 480, "str_coins", "str_Limitedoffer", "$1.99"),
    };

    /// <summary>
    /// Empty until InitLocalizedPrice runs, so prices read before then come from the list.
    /// </summary>
    static readonly Dictionary<string, string> localizedPrices = new Dictionary<string, string>();

    public static void InitLocalizedPrice(Product[] products)
    {
        foreach (var product in products)
        {
            // The indexer overwrites rather than throws, so a repeated id or a second call keeps
            // the latest price.
            localizedPrices[product.definition.id] = product.metadata.localizedPriceString;
        }
    }

    public static string GetLocalizedPrice(string productId)
    {
        string price;
        // An id the store gave an empty price string falls through to the list price.
        if (localizedPrices.TryGetValue(productId, out price) && !string.IsNullOrEmpty(price))
        {
            return price;
        }
        // Matched on id only, not id_ios; an id not in itemList yields an empty string.
        var item = itemList.Find(i => i.id == productId);
        return item == null ? string.Empty : item.price;
    }

    /// <summary>
    /// Products that also remove ads stand out.
    /// </summary>
    public static bool ShouldHighlight(string productId)
    {
        // Matches the substring anywhere in the id, e.g. "660_coins_no_ads_4_99" is highlighted
        // and "240_coins_1_99" is not.
        return productId.Contains("no_ads");
    }
}
