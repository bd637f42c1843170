// Stand-in for the billing SDK (UnityEngine.Purchasing): ProductType
namespace UnityEngine.Purchasing
{
    public enum ProductType
    {
        Consumable,
        NonConsumable
    }
}
