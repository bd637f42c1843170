// Stand-in for the billing SDK (UnityEngine.Purchasing): IAppleExtensions, restoring purchases
using System;

namespace UnityEngine.Purchasing
{
    public interface IAppleExtensions
    {
        void RestoreTransactions(Action<bool> callback);
    }
}
