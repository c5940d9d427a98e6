/*
 * Wraps the UnityIAP component in a persistent singleton. Init passes the product ID lists to
 * UnityIAP and subscribes to its init, purchase and restore events, so it must run before any
 * purchase. BuyItemWithProductID stores the caller's callback, and UnityIAP later reports the
 * outcome through OnFinishPurchase. That handler either grants the item or, for a duplicate
 * transaction on a non-consumable with a valid receipt, grants it anyway. Granting applies the
 * product's effect through the player data, ads and analytics singletons, then adds the product's
 * fixed US dollar price to a running total.
 */
using System.Collections.Generic;
using UnityEngine;
using Evvezo.Utils;
using MoreMountains.Tools;
using System;

[RequireComponent(typeof(UnityIAP))]
public class IAPService : MoreMountains.Tools.PersistentSingleton<IAPService>
{
    /// <summary>
    /// Callback of the latest purchase request, called with true when the item is granted and with
    /// false on failure.
    /// </summary>
    System.Action<bool> onFinishBuyProccess;
    /// <summary>
    /// Stored by Init and called from OnFinishInit with whether the store finished initializing.
    /// </summary>
    System.Action<bool> onInitProccess;
    /// <summary>
    /// Running sum of the fixed USD prices of granted items; this class never saves it.
    /// </summary>
    float ltvUSDollar = 0;
    public IAPService(){}
    /// <summary>
    /// The product lists reach UnityIAP before the handlers are attached, and the init callback is
    /// stored so OnFinishInit can pass on the store's result.
    /// </summary>
    public void Init(List<string> listProductIDConsumable = null, List<string> listProductIDNonConsumable = null, List<string> listSubscriptionId = null, System.Action<bool> onComplete = null)
    {
        UnityIAP.Instance.Init(listProductIDConsumable, listProductIDNonConsumable, listSubscriptionId);
        onInitProccess = onComplete;
        UnityIAP.Instance.onFinishInit += OnFinishInit;
        UnityIAP.Instance.onFinishPurchase += OnFinishPurchase;
        UnityIAP.Instance.onFinishAppleRestore += OnFinishAppleRestore;
    }
    public void BuyItemWithProductID(string productID, System.Action<bool> onComplete = null){
		UnityIAP.Instance.BuyProductID(productID);
		// A null callback clears the previous purchase's callback, so it never fires for this
		// purchase.
		onFinishBuyProccess = onComplete;
	}

    public string GetLocalPriceString(string productId){
        return UnityIAP.Instance.GetProductLocalPriceString(productId);
    }


    public void RestorePurchased()
    {
        UnityIAP.Instance.RestorePurchases();
    }

    /// <summary>
    /// UnityIAP validates the stored receipt and returns true only for a matching Google Play
    /// receipt in the Purchased state.
    /// </summary>
    public bool IsPurachaseWithProductID(string productID)
    {
        return (UnityIAP.Instance.IsPurchased(productID));
    }

    private void OnFinishInit(bool isComplete)
    {
        if(onInitProccess != null) onInitProccess(isComplete);
    }

    private void OnFinishAppleRestore(bool result,string data){
        
    }

    /// <summary>
    /// Routes UnityIAP's result; productID arrives empty for failures other than a duplicate
    /// transaction.
    /// </summary>
    private void OnFinishPurchase(bool result, string productID, string errorMessage){
        if(result)
        {
            PurchaseSucceededProcess(productID);
        }else
        {
            PurchaseFailureProccess(productID, errorMessage);
        }
    } 

    private void PurchaseSucceededProcess(string productID)
    {
		AddItemWithProductID(productID);
        if (onFinishBuyProccess != null) onFinishBuyProccess(true);
    }


    /// <summary>
    /// A DuplicateTransaction failure still grants the item when it is a registered non-consumable
    /// whose receipt validates, so the buyer receives an item the store reports as already owned;
    /// every other failure is logged and reported as false.
    /// </summary>
    private void PurchaseFailureProccess(string productID, string errorMessage)
    {
        // This string comparison matches because UnityIAP passes failureReason.ToString() as the
        // error message.
        if (errorMessage.Equals(UnityEngine.Purchasing.PurchaseFailureReason.DuplicateTransaction.ToString()))
        {
            if (UnityIAP.Instance.listProductIDNonConsumable.Contains(productID) && HasValidReceipt(productID))
            {
				AddItemWithProductID(productID);
                if (onFinishBuyProccess != null) onFinishBuyProccess(true);
            }
            else
            {
                Debug.LogError(errorMessage);
                if (onFinishBuyProccess != null) onFinishBuyProccess(false);
            }
        }
        else
        {
            Debug.LogError(errorMessage);
            if (onFinishBuyProccess != null) onFinishBuyProccess(false);
        }
    }

    /// <summary>
    /// Validation throws IAPSecurityException for an invalid receipt; that case counts as no
    /// receipt instead of escaping into the purchase flow.
    /// </summary>
    private bool HasValidReceipt(string productID)
    {
        try
        {
            return UnityIAP.Instance.IsPurchased(productID);
        }
        catch (UnityEngine.Purchasing.Security.IAPSecurityException)
        {
            return false;
        }
    }

	/// <summary>
	/// An unknown product ID grants nothing but still reaches IncreaseLTVDollar, where GetUSDPrice
	/// returns 0 for it.
	/// </summary>
	void AddItemWithProductID(string productID)
	{
        switch (productID)
        {
			case "com.evvezo.ttd.removeads":
                Evvezo.Utils.Singleton<PlayerDataService>.Instance.SetPremiumVersion(true);
				SingletonMono<AdsService>.Instance.isCanShowAds = false;
				SingletonMono<AnalycticService>.Instance.LogEvent("RemoveAds", null, ANALYTIC_MODULE.ALL);
                break;
            case "com.evvezo.ttd.50live":
                Evvezo.Utils.Singleton<PlayerDataService>.instance.Add50Lifes();
                SingletonMono<AnalycticService>.Instance.LogEvent("Buy_50_Lives", null, ANALYTIC_MODULE.ALL);
                break;
            case "com.evvezo.ttd.24h":
                Evvezo.Utils.Singleton<PlayerDataService>.instance.Active24HourFreeLife();
                SingletonMono<AnalycticService>.Instance.LogEvent("Buy_24h_Lives", null, ANALYTIC_MODULE.ALL);
                break;
            case "com.evvezo.ttd.character":
                Evvezo.Utils.Singleton<PlayerDataService>.instance.ActiveCharacter();
                SingletonMono<AnalycticService>.Instance.LogEvent("BuyCharacter", null, ANALYTIC_MODULE.ALL);
                break;
        }
        IncreaseLTVDollar(GetUSDPrice(productID));
    }

    void IncreaseLTVDollar(float value)
    {
        ltvUSDollar += value;
    }


    /// <summary>
    /// Fixed list prices, independent of the localized store price; for example, granting the
    /// remove-ads item and then the 50-lives item raises the total from 0 to 3.98.
    /// </summary>
    public float GetUSDPrice(string productID)
    {
        float _price = 0;
  
        switch (productID)
        {
            case "com.evvezo.ttd.removeads":
                _price = 2.99f;
                break;
            case "com.evvezo.ttd.50live":
                _price = 0.99f;
                break;
            case "com.evvezo.ttd.24h":
                _price = 1.99f;
                break;
            case "com.evvezo.ttd.character":
                _price = 2.99f;
                break;
            default:
                break;
        }
        return _price;
    }
}
