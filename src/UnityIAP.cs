using System;
using System.Collections.Generic;
using MoreMountains.Tools;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.Purchasing.Security;

public class UnityIAP : PersistentSingleton<UnityIAP>, IStoreListener
{
    private static IStoreController m_StoreController;          // The Unity Purchasing system.
    private static IExtensionProvider m_StoreExtensionProvider; // The store-specific Purchasing subsystems.

    private readonly string ERROR_PRODUCT_NOT_FOUND = "Product not found";
    private readonly string ERROR_PRODUCT_NOT_AVAILABLE = "Product not available";
    private readonly string ERROR_UNITY_IAP_NOT_INIT = "Unity IAP not initialized";

    private readonly string RESTORE_OK = "Restore purchased finished";
    private readonly string RESTORE_NOT_FOUND = "Not exist product to restore";
    private readonly string RESTORE_NOT_CORRECT_OS = "Not supported on this platform";
    public List<string> listProductIDConsumable = new List<string>();
    public List<string> listProductIDNonConsumable = new List<string>();
    public List<string> listSubscriptionId = new List<string>();

    public Action<bool, string, string> onFinishPurchase;
    public Action<bool, string> onFinishAppleRestore;
    public Action<bool> onFinishInit;
    CrossPlatformValidator validator;
    private Dictionary<string, DateTime> dicGooglePurchasedDate = new Dictionary<string, DateTime>();


    public void Init(List<string> listProductIDConsumable = null, List<string> listProductIDNonConsumable = null, List<string> listSubscriptionId = null)
    {
        // If we haven't set up the Unity Purchasing reference
        if (m_StoreController == null)
        {
            // Begin to configure our connection to Purchasing
            InitializePurchasing(listProductIDConsumable, listProductIDNonConsumable, listSubscriptionId);
        }
    }

    private void InitializePurchasing(List<string> listProductIDConsumable = null, List<string> listProductIDNonConsumable = null, List<string> listSubscriptionId = null)
    {
        // If we have already connected to Purchasing ...
        if (IsInitialized())
        {
            // ... we are done here.
            return;
        }
        // Create a builder, first passing in a suite of Unity provided stores.
        var builder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());

        int i;
        if (listProductIDConsumable != null)
        {
            this.listProductIDConsumable = listProductIDConsumable;
            for (i = 0; i < listProductIDConsumable.Count; i++)
            {
                builder.AddProduct(listProductIDConsumable[i], ProductType.Consumable);
            }
        }
        if (listProductIDNonConsumable != null)
        {
            this.listProductIDNonConsumable = listProductIDNonConsumable;
            for (i = 0; i < listProductIDNonConsumable.Count; i++)
            {
                builder.AddProduct(listProductIDNonConsumable[i], ProductType.NonConsumable);
            }
        }
        if (listSubscriptionId != null)
        {
            this.listSubscriptionId = listSubscriptionId;
            for (i = 0; i < listSubscriptionId.Count; i++)
            {
                builder.AddProduct(listSubscriptionId[i], ProductType.Subscription);
            }
        }

        string packageName = string.Empty;
        packageName = Application.identifier;
        validator = new CrossPlatformValidator(GooglePlayTangle.Data(), AppleTangle.Data(), UnityChannelTangle.Data(), packageName);


        UnityPurchasing.Initialize(this, builder);
    }


    private bool IsInitialized()
    {
        // Only say we are initialized if both the Purchasing references are set.
        return m_StoreController != null && m_StoreExtensionProvider != null;
    }

    public void BuyProductID(string productId)
    {
        if (IsInitialized())
        {
            Product product = m_StoreController.products.WithID(productId);
            if (product != null && product.availableToPurchase)
            {
                m_StoreController.InitiatePurchase(product);
            }
            else if (onFinishPurchase != null)
            {
                if (product == null)
                {
                    onFinishPurchase(false, string.Empty, ERROR_PRODUCT_NOT_FOUND);
                }
                else if (!product.availableToPurchase)
                {
                    onFinishPurchase(false, string.Empty, ERROR_PRODUCT_NOT_AVAILABLE);
                }
            }
        }
        else
        {
            Debug.LogError("BuyProductID FAIL.Because IAP was not initialized.");
            if (onFinishPurchase != null) onFinishPurchase(false, string.Empty, ERROR_UNITY_IAP_NOT_INIT);
        }
    }

    public void RestorePurchases()
    {
        if (!IsInitialized())
        {
            Debug.LogError("RestorePurchases FAIL. Unity IAP Not initialized.");
            if (onFinishAppleRestore != null)
            {
                onFinishAppleRestore(false, ERROR_UNITY_IAP_NOT_INIT);
            }
            return;
        }

        if (Application.platform == RuntimePlatform.IPhonePlayer)
        {
            var apple = m_StoreExtensionProvider.GetExtension<IAppleExtensions>();

            apple.RestoreTransactions((result) =>
            {
                if (onFinishAppleRestore != null)
                {
                    if (result)
                    {
                        onFinishAppleRestore(true, RESTORE_OK);

                    }
                    else
                    {
                        onFinishAppleRestore(false, RESTORE_NOT_FOUND);
                    }
                }
            });
        }
        else
        {
            Debug.LogWarning("Restore on this platform not work");
        }
    }


    #region IStoreListener implement

    public void OnInitialized(IStoreController controller, IExtensionProvider extensions)
    {
        // Purchasing has succeeded initializing. Collect our Purchasing references.
        Debug.Log("Unity IAP Init complete");

        // Overall Purchasing system, configured with products for this application.
        m_StoreController = controller;
        // Store specific subsystem, for accessing device-specific store features.
        m_StoreExtensionProvider = extensions;

        if (onFinishInit != null)
        {
            onFinishInit(true);
        }
    }


    public void OnInitializeFailed(InitializationFailureReason error)
    {
        Debug.LogError("Unity IAP Init Failure Reason: " + error);
        if (onFinishInit != null)
        {
            onFinishInit(false);
        }
    }

    public void OnPurchaseFailed(Product product, PurchaseFailureReason failureReason)
    {
        Debug.Log(string.Format("OnPurchaseFailed: FAIL. Product: '{0}', PurchaseFailureReason: {1}", product.definition.storeSpecificId, failureReason));

        if (onFinishPurchase != null)
        {
            if (failureReason.Equals(PurchaseFailureReason.DuplicateTransaction))
            {
                onFinishPurchase(false, product.definition.storeSpecificId, failureReason.ToString());
            }
            else
            {
                onFinishPurchase(false, string.Empty, failureReason.ToString());
            }
        }
    }


    public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs args)
    {
        Debug.Log("=======OnFinishPurchase===NATIVE====");
        var productId = args.purchasedProduct.definition.id;

#if UNITY_ANDROID || UNITY_IOS
        if (Application.platform == RuntimePlatform.IPhonePlayer ||
            Application.platform == RuntimePlatform.Android)
        {
            try
            {
                IPurchaseReceipt[] iPurchaseReceipts = validator.Validate(args.purchasedProduct.receipt);
                Debug.Log("Receipt is valid: " + productId + ". Contents:");
                foreach (IPurchaseReceipt productReceipt in iPurchaseReceipts)
                {
                    GooglePlayReceipt google = productReceipt as GooglePlayReceipt;

                    if (google != null)
                    {
                        Debug.Log(google.purchaseState);
                        Debug.Log(google.purchaseToken);

                        if (String.Equals(google.productID, productId))
                        {
                            if (google.purchaseState == GooglePurchaseState.Purchased)
                            {
                                dicGooglePurchasedDate[productId] = google.purchaseDate;
                                if (onFinishPurchase != null)
                                {
                                    onFinishPurchase(true, productId, "purchase succeeded");
                                }
                            }

                            break;
                        }
                    }
                }
            }
            catch (IAPSecurityException)
            {
                //Invalid Receipt Case
                Debug.Log("Invalid receipt, not unlocking content");
                return PurchaseProcessingResult.Complete;
            }
        }
#endif
        return PurchaseProcessingResult.Complete;
    }

    private void OnDeferred(Product item)
    {
        Debug.Log("Purchase deferred: " + item.definition.id);
    }

    #endregion


    public bool IsPurchased(string productId)
    {
        string transactionId = null;
        return IsPurchased(productId, out transactionId);
    }

    public bool IsPurchased(string productId, out string transactionId)
    {
        Product product = m_StoreController.products.WithID(productId);
        if (product == null)
        {
            Debug.LogError("Null product: " + productId);
            transactionId = null;
            return false;
        }

        if (product.hasReceipt)
        {
            IPurchaseReceipt[] iPurchaseReceipts = validator.Validate(product.receipt);


            foreach (IPurchaseReceipt productReceipt in iPurchaseReceipts)
            {
                if (String.Equals(productReceipt.productID, productId))
                {
                    GooglePlayReceipt google = productReceipt as GooglePlayReceipt;

                    if (google != null)
                    {
                        if (google.purchaseState == GooglePurchaseState.Purchased)
                        {
                            Debug.Log("Product: " + productId + " PurchasedDate: " + google.purchaseDate);
                            transactionId = google.transactionID;
                            return true;
                        }
                    }
                }
            }
        }

        transactionId = null;
        return false;
    }

    public bool HasReceipt(string productId)
    {
        Product product = m_StoreController.products.WithID(productId);
        if (product != null)
        {
            return product.hasReceipt;
        }
        else
        {
            Debug.LogError("Null product: " + productId);
            return false;
        }
    }


    /// <summary>
    /// Checks the purchased date of GooglePlay only
    /// </summary>
    /// <param name="productId">Product identifier.</param>
    public void CheckGoogleSubscription(string productId, out DateTime purchasedDate)
    {
        if (dicGooglePurchasedDate.ContainsKey(productId))
        {
            purchasedDate = dicGooglePurchasedDate[productId];
        }
        else
        {
            purchasedDate = DateTime.MinValue;
        }
    }


    public string GetReceipt()
    {
        var builder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());
        string receiptKey = string.Empty;
        receiptKey = builder.Configure<IGooglePlayConfiguration>().ToString();
        return receiptKey;
    }

    public bool CanMakePayments()
    {
        var builder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());
        bool canMakePayment = builder.Configure<IAppleConfiguration>().canMakePayments;
        return canMakePayment;
    }

    public delegate void Action<T1, T2, T3, T4, T5>(T1 arg, T2 arg2, T3 arg3, T4 arg4, T5 arg5);
    public Action<string, DateTime, DateTime, DateTime, string> subscriptionDate;

    public void CheckSubscriptionReceipt()
    {
    }

    public void RefreshAppleReceipt()
    {
        m_StoreExtensionProvider.GetExtension<IAppleExtensions>().RefreshAppReceipt(success => {
            Debug.LogError("Refresh receipt success");
            CheckSubscriptionReceipt();
           
        }, () => {
            Debug.LogError("Refresh receipt error");
        });
    }


    public void RefreshGoogleReceipt()
    {
		
    }


    #region Additional Api

    static System.Action mo;

    /// <summary>
    /// Gets the product by identifier.
    /// </summary>
    private Product GetProduct(string productId)
    {
        return m_StoreController.products.WithID(productId);
    }

    /// <summary>
    /// Gets the transaction identifier.
    /// </summary>
    /// <returns>The transaction identifier.</returns>
    /// <param name="productId">Product identifier.</param>
    public string GetTransactionID(string productId)
    {
        var product = GetProduct(productId);
        if (product != null)
        {
            return product.transactionID;
        }

        return string.Empty;
    }

    /// <summary>
    /// Gets the product price.
    /// </summary>
    /// <returns>The product price.</returns>
    /// <param name="productId">Product identifier.</param>
    public float GetProductPrice(string productId)
    {
        return (float)GetProductPriceDecimal(productId);
    }

    public decimal GetProductPriceDecimal(string productId)
    {
        var product = GetProduct(productId);
        if (product != null)
        {
            return product.metadata.localizedPrice;
        }

        return 0.1m;
    }

    public string GetProductLocalPriceString(string productId)
    {
        var product = GetProduct(productId);
        if (product != null)
        {
            return product.metadata.localizedPriceString;
        }

        return "#ISO_code";
    }

    /// <summary>
    /// Gets the ISO currency code of the product.
    /// </summary>
    /// <returns>The product currency code.</returns>
    /// <param name="productId">Product identifier.</param>
    public string GetCurrencySymbol(string productId)
    {
        Product product = GetProduct(productId);
        if (product != null)
        {
            return product.metadata.isoCurrencyCode;
        }

        return "#ISO_Symbol";
    }

    #endregion
}
