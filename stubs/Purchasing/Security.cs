// Stand-in for Unity IAP receipt validation (not Unity's code): accepts only receipts the stand-in store issued; the key classes hold no key.
using System;

namespace UnityEngine.Purchasing.Security
{
    public enum GooglePurchaseState { Purchased }

    public class IAPSecurityException : Exception
    {
        public IAPSecurityException(string message) : base(message) { }
    }

    public interface IPurchaseReceipt
    {
        string productID { get; }
    }

    public class GooglePlayReceipt : IPurchaseReceipt
    {
        internal GooglePlayReceipt(string productID, string purchaseToken, string transactionID, DateTime purchaseDate, string packageName)
        {
            this.productID = productID;
            this.purchaseToken = purchaseToken;
            this.transactionID = transactionID;
            this.purchaseDate = purchaseDate;
            this.packageName = packageName;
        }

        public string productID { get; }
        public string purchaseToken { get; }
        public string transactionID { get; }
        public DateTime purchaseDate { get; }
        /// <summary>The stand-in store issues receipts only for paid purchases.</summary>
        public GooglePurchaseState purchaseState { get { return GooglePurchaseState.Purchased; } }
        internal string packageName { get; }
    }

    public class CrossPlatformValidator
    {
        readonly string appBundleId;

        public CrossPlatformValidator(byte[] googlePublicKey, byte[] appleRootCert, byte[] unityChannelPublicKey, string appBundleId)
        {
            // The three keys are ignored: Validate looks the receipt up among those this store
            // issued, where the real validator checks the receipt's signature against these keys.
            this.appBundleId = appBundleId;
        }

        /// <summary>Throws IAPSecurityException unless the stand-in store issued the receipt for this app.</summary>
        public IPurchaseReceipt[] Validate(string unityIAPReceipt)
        {
            GooglePlayReceipt google = StandInStore.FindIssued(unityIAPReceipt);
            if (google == null)
            {
                throw new IAPSecurityException("Receipt was not issued by the store");
            }
            if (google.packageName != appBundleId)
            {
                throw new IAPSecurityException("Receipt is for another app: " + google.packageName);
            }
            return new IPurchaseReceipt[] { google };
        }
    }

    public static class GooglePlayTangle
    {
        public static byte[] Data() { return new byte[0]; }
    }

    public static class AppleTangle
    {
        public static byte[] Data() { return new byte[0]; }
    }

    public static class UnityChannelTangle
    {
        public static byte[] Data() { return new byte[0]; }
    }
}
