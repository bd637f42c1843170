// Stand-in for the billing SDK (UnityEngine.Purchasing): IExtensionProvider, store-specific extensions
namespace UnityEngine.Purchasing
{
    public interface IExtensionProvider
    {
        T GetExtension<T>();
    }
}
