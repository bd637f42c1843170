// Stand-in for the billing SDK's generated store-key class (UnityEngine.Purchasing.Security): GooglePlayTangle holds no key
namespace UnityEngine.Purchasing.Security
{
    public class GooglePlayTangle
    {
        public static byte[] Data()
        {
            return new byte[0];
        }
    }
}
