// Stand-in for the billing SDK (UnityEngine.Purchasing): GooglePlay, a store's name
namespace UnityEngine.Purchasing
{
    public class GooglePlay
    {
        public const string Name = "GooglePlay";
    }
}
