// Stand-in for the billing SDK (UnityEngine.Purchasing.Security): IAPSecurityException, a receipt failed the check
using System;

namespace UnityEngine.Purchasing.Security
{
    public class IAPSecurityException : Exception
    {
        public IAPSecurityException(string message) : base(message)
        {
        }
    }
}
