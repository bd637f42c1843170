// Stand-in for the billing SDK (UnityEngine.Purchasing): IStoreController, the products and purchases
namespace UnityEngine.Purchasing
{
    public interface IStoreController
    {
        ProductCollection products { get; }
        void InitiatePurchase(Product product);
    }
}
