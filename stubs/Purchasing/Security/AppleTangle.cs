// Stand-in for the billing SDK's generated store-key class (UnityEngine.Purchasing.Security): AppleTangle holds no key
namespace UnityEngine.Purchasing.Security
{
    public class AppleTangle
    {
        public static byte[] Data()
        {
            return new byte[0];
        }
    }
}
