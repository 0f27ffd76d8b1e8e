// Stand-in for Unity IAP's receipt validation (UnityEngine.Purchasing.Security) and the obfuscated key classes the
// IAP window generates into a project: there is no key (Data() is empty) and the validator refuses every receipt.
using System;

namespace UnityEngine.Purchasing.Security
{
    public class IAPSecurityException : Exception
    {
        public IAPSecurityException(string message) : base(message)
        {
        }
    }

    public interface IPurchaseReceipt
    {
        string productID { get; }

        DateTime purchaseDate { get; }

        string transactionID { get; }
    }

    public class CrossPlatformValidator
    {
        public CrossPlatformValidator(byte[] googlePublicKey, byte[] appleRootCert, string appBundleId)
        {
        }

        /// <summary>No receipt can be proved genuine without the store's key, so every one is refused.</summary>
        public IPurchaseReceipt[] Validate(string unityIAPReceipt)
        {
            throw new IAPSecurityException("Receipt refused: no store key to validate it with");
        }
    }

    public class GooglePlayTangle
    {
        public static byte[] Data() => new byte[0];
    }

    public class AppleTangle
    {
        public static byte[] Data() => new byte[0];
    }
}
