// Stand-in for the billing SDK (UnityEngine.Purchasing): PurchaseFailureReason
namespace UnityEngine.Purchasing
{
    public enum PurchaseFailureReason
    {
        PaymentDeclined
    }
}
