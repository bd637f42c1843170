// Stand-in for the billing SDK (UnityEngine.Purchasing): AppleAppStore, a store's name
namespace UnityEngine.Purchasing
{
    public class AppleAppStore
    {
        public const string Name = "AppleAppStore";
    }
}
