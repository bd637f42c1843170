// Stand-in for the billing SDK's generated store-key class (UnityEngine.Purchasing.Security): UnityChannelTangle holds no key
namespace UnityEngine.Purchasing.Security
{
    public class UnityChannelTangle
    {
        public static byte[] Data()
        {
            return new byte[0];
        }
    }
}
