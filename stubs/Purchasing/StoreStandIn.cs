// Stand-in for the billing SDK (UnityEngine.Purchasing): StoreStandIn, the store behind the controller; a purchase answers
// unpaid and the refusal is printed (a real store shows its own refusal sheet); restore re-delivers the non-consumables it sold
using System;
using System.Collections.Generic;
using UnityEngine.Purchasing.Security;

namespace UnityEngine.Purchasing
{
    public class StoreStandIn : IStoreController, IExtensionProvider, IAppleExtensions
    {
        // Off: every purchase fails (PaymentDeclined). Only a test's own code may turn it on; then a
        // purchase is paid and delivered with a receipt this store issued.
        public static bool PayForTests;

        internal static readonly Dictionary<string, IPurchaseReceipt> issuedReceipts = new Dictionary<string, IPurchaseReceipt>();

        readonly IStoreListener listener;
        readonly List<Product> soldNonConsumables = new List<Product>();

        internal StoreStandIn(IStoreListener listener, ProductCollection products)
        {
            this.listener = listener;
            this.products = products;
        }

        public ProductCollection products { get; private set; }

        public void InitiatePurchase(Product product)
        {
            bool paid = PayForTests;
            EngineHost.NextFrame(() =>
            {
                if (!paid)
                {
                    Debug.Log("[store] payment declined: " + product.definition.id);
                    listener.OnPurchaseFailed(product, PurchaseFailureReason.PaymentDeclined);
                    return;
                }
                string transactionID = "stand-in-" + (issuedReceipts.Count + 1);
                product.receipt = "stand-in receipt " + transactionID + " for " + product.definition.id;
                issuedReceipts[product.receipt] = new Receipt(product.definition.id, transactionID);
                if (product.definition.type == ProductType.NonConsumable) soldNonConsumables.Add(product);
                listener.ProcessPurchase(new PurchaseEventArgs(product));
            });
        }

        public T GetExtension<T>()
        {
            return (T)(object)this;
        }

        // The non-consumables this store sold come again through ProcessPurchase (none while it is unpaid).
        public void RestoreTransactions(Action<bool> callback)
        {
            EngineHost.NextFrame(() =>
            {
                foreach (Product product in soldNonConsumables) listener.ProcessPurchase(new PurchaseEventArgs(product));
                callback(true);
            });
        }

        class Receipt : IPurchaseReceipt
        {
            public Receipt(string productID, string transactionID)
            {
                this.productID = productID;
                this.transactionID = transactionID;
                purchaseDate = DateTime.Now;
            }

            public string productID { get; private set; }
            public DateTime purchaseDate { get; private set; }
            public string transactionID { get; private set; }
        }
    }
}
