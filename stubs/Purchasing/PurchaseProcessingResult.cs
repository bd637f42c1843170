// Stand-in for the billing SDK (UnityEngine.Purchasing): PurchaseProcessingResult
namespace UnityEngine.Purchasing
{
    public enum PurchaseProcessingResult
    {
        Complete
    }
}
