// Stand-in for the billing SDK (UnityEngine.Purchasing): StandardPurchasingModule, the store module (one stand-in store)
namespace UnityEngine.Purchasing
{
    public class StandardPurchasingModule
    {
        static readonly StandardPurchasingModule instance = new StandardPurchasingModule();

        public static StandardPurchasingModule Instance()
        {
            return instance;
        }
    }
}
