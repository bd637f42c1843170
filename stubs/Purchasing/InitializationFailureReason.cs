// Stand-in for the billing SDK (UnityEngine.Purchasing): InitializationFailureReason
namespace UnityEngine.Purchasing
{
    public enum InitializationFailureReason
    {
        PurchasingUnavailable,
        NoProductsAvailable,
        AppNotKnown
    }
}
