// Stand-in for the billing SDK (UnityEngine.Purchasing): StoreStandIn, the store behind the controller; a purchase answers unpaid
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
                    listener.OnPurchaseFailed(product, PurchaseFailureReason.PaymentDeclined);
                    return;
                }
                string transactionID = "stand-in-" + (issuedReceipts.Count + 1);
                product.receipt = "stand-in receipt " + transactionID + " for " + product.definition.id;
                issuedReceipts[product.receipt] = new Receipt(product.definition.id, transactionID);
                listener.ProcessPurchase(new PurchaseEventArgs(product));
            });
        }

        public T GetExtension<T>()
        {
            return (T)(object)this;
        }

        // There is nothing to restore.
        public void RestoreTransactions(Action<bool> callback)
        {
            callback(true);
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
