// Stand-in for the billing SDK (UnityEngine.Purchasing.Security): IPurchaseReceipt, a checked receipt
using System;

namespace UnityEngine.Purchasing.Security
{
    public interface IPurchaseReceipt
    {
        string productID { get; }
        DateTime purchaseDate { get; }
        string transactionID { get; }
    }
}
