// Stand-in for Unity IAP (not Unity's code): a store that answers unpaid unless a test approves a purchase.
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.Purchasing.Security;

namespace UnityEngine.Purchasing
{
    public enum ProductType { Consumable, NonConsumable, Subscription }

    public enum PurchaseFailureReason { PaymentDeclined, DuplicateTransaction }

    public enum PurchaseProcessingResult { Complete }

    public enum InitializationFailureReason { NoProductsAvailable }

    public interface IStoreListener
    {
        void OnInitialized(IStoreController controller, IExtensionProvider extensions);
        void OnInitializeFailed(InitializationFailureReason error);
        void OnPurchaseFailed(Product product, PurchaseFailureReason failureReason);
        PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs args);
    }

    public interface IStoreController
    {
        ProductCollection products { get; }
        void InitiatePurchase(Product product);
    }

    public interface IExtensionProvider
    {
        T GetExtension<T>();
    }

    public interface IAppleExtensions
    {
        void RestoreTransactions(Action<bool> callback);
        void RefreshAppReceipt(Action<string> successCallback, Action errorCallback);
    }

    public interface IGooglePlayConfiguration { }

    public interface IAppleConfiguration
    {
        bool canMakePayments { get; }
    }

    public class StandardPurchasingModule
    {
        public static StandardPurchasingModule Instance()
        {
            return new StandardPurchasingModule();
        }
    }

    public class ConfigurationBuilder : IGooglePlayConfiguration, IAppleConfiguration
    {
        internal readonly List<ProductDefinition> products = new List<ProductDefinition>();

        public static ConfigurationBuilder Instance(StandardPurchasingModule module)
        {
            return new ConfigurationBuilder();
        }

        public ConfigurationBuilder AddProduct(string id, ProductType type)
        {
            products.Add(new ProductDefinition(id, type));
            return this;
        }

        /// <summary>The device may pay; the store still declines unless a test approves.</summary>
        public bool canMakePayments { get { return true; } }

        public T Configure<T>()
        {
            return (T)(object)this;
        }
    }

    public class ProductDefinition
    {
        public ProductDefinition(string id, ProductType type)
        {
            this.id = id;
            this.type = type;
        }

        public string id { get; }
        public string storeSpecificId => id;
        public ProductType type { get; }
    }

    public class ProductMetadata
    {
        internal ProductMetadata(decimal price, string priceString, string currencyCode)
        {
            localizedPrice = price;
            localizedPriceString = priceString;
            isoCurrencyCode = currencyCode;
        }

        public decimal localizedPrice { get; }
        public string localizedPriceString { get; }
        public string isoCurrencyCode { get; }
    }

    public class Product
    {
        internal Product(ProductDefinition definition)
        {
            this.definition = definition;
            // Every product gets the same fixed price of 0.99 USD, shown as "$0.99"; the real
            // store fills metadata with the localized price that the platform's catalogue reports.
            metadata = new ProductMetadata(0.99m, "$0.99", "USD");
        }

        public ProductDefinition definition { get; }
        public ProductMetadata metadata { get; }
        /// <summary>Every product of the catalogue is on sale.</summary>
        public bool availableToPurchase { get { return true; } }
        public string receipt { get; internal set; }
        public string transactionID { get; internal set; }
        public bool hasReceipt { get { return !string.IsNullOrEmpty(receipt); } }
    }

    public class ProductCollection
    {
        internal readonly List<Product> all;

        internal ProductCollection(List<ProductDefinition> definitions)
        {
            all = definitions.ConvertAll(d => new Product(d));
        }

        public Product WithID(string id)
        {
            return all.Find(p => p.definition.id == id);
        }
    }

    public class PurchaseEventArgs
    {
        internal PurchaseEventArgs(Product purchasedProduct)
        {
            this.purchasedProduct = purchasedProduct;
        }

        public Product purchasedProduct { get; }
    }

    public static class UnityPurchasing
    {
        /// <summary>Answers the listener on a later frame with the builder's products.</summary>
        public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
        {
            StandInStore.Current.Later(() =>
            {
                if (builder.products.Count == 0)
                {
                    listener.OnInitializeFailed(InitializationFailureReason.NoProductsAvailable);
                    return;
                }
                var controller = new StandInStoreController(listener, new ProductCollection(builder.products));
                listener.OnInitialized(controller, controller);
            });
        }
    }

    class StandInStoreController : IStoreController, IExtensionProvider, IAppleExtensions
    {
        readonly IStoreListener listener;

        public StandInStoreController(IStoreListener listener, ProductCollection products)
        {
            this.listener = listener;
            this.products = products;
        }

        public ProductCollection products { get; }

        public void InitiatePurchase(Product product)
        {
            StandInStore store = StandInStore.Current;
            // A purchase fails with PaymentDeclined unless ApproveNextPurchase queued this id, and
            // each approval is spent by one purchase. An owned non-consumable fails as
            // DuplicateTransaction before any approval is checked, so its approval is not spent.
            // Unlike the real store, no payment sheet is ever shown to the player.
            PurchaseFailureReason reason = PurchaseFailureReason.PaymentDeclined;
            if (product.hasReceipt && product.definition.type != ProductType.Consumable)
            {
                reason = PurchaseFailureReason.DuplicateTransaction;
            }
            else if (store.approved.Remove(product.definition.id))
            {
                store.Later(() =>
                {
                    store.Issue(product);
                    listener.ProcessPurchase(new PurchaseEventArgs(product));
                });
                return;
            }
            Debug.Log("Stand-in store: purchase of " + product.definition.id + " failed: " + reason);
            store.Later(() => listener.OnPurchaseFailed(product, reason));
        }

        public T GetExtension<T>()
        {
            return (T)(object)this;
        }

        /// <summary>Delivers the owned products again, then reports success.</summary>
        public void RestoreTransactions(Action<bool> callback)
        {
            StandInStore.Current.Later(() =>
            {
                foreach (Product product in products.all)
                {
                    if (product.hasReceipt && product.definition.type != ProductType.Consumable)
                    {
                        listener.ProcessPurchase(new PurchaseEventArgs(product));
                    }
                }
                callback(true);
            });
        }

        /// <summary>This store issues no App Store receipt, so a refresh fails.</summary>
        public void RefreshAppReceipt(Action<string> successCallback, Action errorCallback)
        {
            StandInStore.Current.Later(errorCallback);
        }
    }

    /// <summary>
    /// The store's hidden object (DontDestroyOnLoad): runs its answers on later frames and holds the
    /// approvals and issued receipts, so Engine.Reset, which destroys it, clears them.
    /// </summary>
    public class StandInStore : MonoBehaviour
    {
        static StandInStore current;
        internal readonly HashSet<string> approved = new HashSet<string>();
        internal readonly Dictionary<string, GooglePlayReceipt> issued = new Dictionary<string, GooglePlayReceipt>();

        internal static StandInStore Current
        {
            get
            {
                if (current == null)
                {
                    var go = new GameObject("StandInStore");
                    go.hideFlags = HideFlags.HideAndDontSave;
                    DontDestroyOnLoad(go);
                    current = go.AddComponent<StandInStore>();
                }
                return current;
            }
        }

        /// <summary>Test hook: the next InitiatePurchase of this product is paid and gets a receipt.</summary>
        public static void ApproveNextPurchase(string productId)
        {
            Current.approved.Add(productId);
        }

        internal void Later(Action action)
        {
            StartCoroutine(RunLater(action));
        }

        static IEnumerator RunLater(Action action)
        {
            yield return null;
            action();
        }

        internal void Issue(Product product)
        {
            var google = new GooglePlayReceipt(product.definition.id, Guid.NewGuid().ToString("N"),
                "GPA.STANDIN." + Guid.NewGuid().ToString("N"), DateTime.UtcNow, Application.identifier);
            product.transactionID = google.transactionID;
            // The receipt keeps Unity's Store, TransactionID and Payload fields, but Payload holds
            // only the purchase token, not the signed purchase data a real Google Play receipt
            // carries; this exact string is also the key under which the validator finds the
            // issued receipt.
            product.receipt = "{\"Store\":\"GooglePlay\",\"TransactionID\":\"" + google.transactionID + "\",\"Payload\":\"" + google.purchaseToken + "\"}";
            issued[product.receipt] = google;
        }

        internal static GooglePlayReceipt FindIssued(string receipt)
        {
            GooglePlayReceipt google;
            return current != null && current.issued.TryGetValue(receipt, out google) ? google : null;
        }
    }
}
