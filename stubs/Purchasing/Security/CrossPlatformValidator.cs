// Stand-in for the billing SDK (UnityEngine.Purchasing.Security): CrossPlatformValidator, accepts only receipts the stand-in store issued
namespace UnityEngine.Purchasing.Security
{
    public class CrossPlatformValidator
    {
        public CrossPlatformValidator(byte[] googlePublicKey, byte[] appleRootCert, byte[] unityChannelPublicKey, string appBundleId)
        {
        }

        public IPurchaseReceipt[] Validate(string unityIAPReceipt)
        {
            IPurchaseReceipt receipt;
            if (unityIAPReceipt == null || !StoreStandIn.issuedReceipts.TryGetValue(unityIAPReceipt, out receipt))
                throw new IAPSecurityException("receipt not issued by the store");
            return new[] { receipt };
        }
    }
}
