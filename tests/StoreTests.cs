using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.Purchasing;
using Xunit;
using static TestGame;

/// <summary>
/// The store, through the stand-in store (unpaid unless the test approves a purchase), and the
/// interstitial pacing on the fail screen of a real run.
/// </summary>
[Collection("Engine")]
public class StoreTests
{
    const string RemoveAds = "com.evvezo.ttd.removeads", Lives = "com.evvezo.ttd.50live", Day = "com.evvezo.ttd.24h", Character = "com.evvezo.ttd.character";
    /// <summary>
    /// xUnit makes a new instance for each test, so each test gets its own folder.
    /// </summary>
    readonly string data = NewFolder();
    ResultCtrl result;

    static GameConfigs Configs
    {
        get { return MainGameManager.Instance.mainGameConfigs; }
    }

    static int Interstitials
    {
        get { return AdsService.Instance.InterstitialsShown; }
    }

    /// <summary>Buys through IAPService and lets the store answer; returns the answer.</summary>
    static bool Buy(string productId)
    {
        bool? answer = null;
        IAPService.Instance.BuyItemWithProductID(productId, ok => answer = ok);
        Engine.Run(0.1f);
        // Throws if the store gave no answer within that time.
        return answer.Value;
    }

    static string Output(Action action)
    {
        TextWriter old = Console.Out;
        var writer = new StringWriter();
        Console.SetOut(writer);
        action();
        Console.SetOut(old);
        return writer.ToString();
    }

    /// <summary>The first song's start window, after gamesPlayed games (the bundled config: an ad every third fail).</summary>
    void ChooseSong(int gamesPlayed)
    {
        Start(data);
        Profile.gameData.totalGamePlay = gamesPlayed;
        result = PlayFirstSong();
    }

    /// <summary>A run left untapped falls at the first turn; the fail screen shows, then the restart.</summary>
    int Fall()
    {
        Click("StartGame");
        Engine.Run(3f);
        Assert.True(result.btnRestart.activeSelf);
        Click("btnRestart");
        return Interstitials;
    }

    [Fact]
    public void UnpaidPurchaseAnswersFalseWithTheStoresReasonAndGrantsNothing()
    {
        Start(data);
        // The bundled IAP table splits the four products into two consumables and two
        // non-consumables, with no subscription.
        Assert.Equal(new[] { Lives, Day }, UnityIAP.Instance.listProductIDConsumable);
        Assert.Equal(new[] { RemoveAds, Character }, UnityIAP.Instance.listProductIDNonConsumable);
        Assert.Empty(UnityIAP.Instance.listSubscriptionId);
        string reason = null;
        UnityIAP.Instance.onFinishPurchase += (ok, id, why) => reason = why;
        Assert.False(Buy(Lives));
        Assert.False(Buy(RemoveAds));
        Assert.Equal("PaymentDeclined", reason);
        // A declined purchase changes nothing: the 10 lives and ads stay, while the price string
        // still comes from the store.
        Assert.Equal(10, Profile.live);
        Assert.False(Profile.isPremiumGame);
        Assert.True(AdsService.Instance.isCanShowAds);
        Assert.False(IAPService.Instance.IsPurachaseWithProductID(RemoveAds));
        Assert.Equal("$0.99", IAPService.Instance.GetLocalPriceString(RemoveAds));
    }

    [Fact]
    public void StoreWithNoProductsStillOpensTheSongList()
    {
        // The only product in this table has type BUNDLE. The start still reaches the song list,
        // and buying then fails with the not-initialized reason without running the engine.
        File.WriteAllText(Path.Combine(data, "iap.txt"), "productID\ttype\ncom.evvezo.ttd.gift\tBUNDLE\n");
        Start(data, Config(data, c =>
        {
            c["ConfigIAPData_Version"] = 2;
            c["ConfigIAPData_Link"] = Url(Path.Combine(data, "iap.txt"));
        }));
        Assert.NotEmpty(UnityEngine.Object.FindObjectsOfType<SongItemCtrl>());
        string reason = null;
        UnityIAP.Instance.onFinishPurchase += (ok, id, why) => reason = why;
        IAPService.Instance.BuyItemWithProductID(RemoveAds);
        Assert.Equal("Unity IAP not initialized", reason);
        Assert.False(Profile.isPremiumGame);
    }

    [Fact]
    public void ApprovedPurchasesGrantTheirProducts()
    {
        Start(data);
        // Adds a priced character at index 1, which the Character purchase marks bought and
        // unlocked below.
        Profile.gameData.characterUnclock.Add(new ItemInfo { Id = 1, Name = "King", Price = "2.99" });
        foreach (string id in new[] { RemoveAds, Lives, Day, Character })
        {
            StandInStore.ApproveNextPurchase(id);
            Assert.True(Buy(id));
        }
        Assert.True(IAPService.Instance.IsPurachaseWithProductID(RemoveAds));
        // Init again reads what the purchases saved: premium from RemoveAds, 10 + 50 lives, and
        // the 24-hour product, which makes the spend below free.
        PlayerDataService.Instance.Init();
        Assert.True(Profile.isPremiumGame);
        Assert.Equal(60, Profile.live);
        Assert.True(PlayerDataService.Instance.SpendOneLive());
        Assert.Equal(60, Profile.live);
        Assert.True(Profile.gameData.characterUnclock[1].IsBuy && Profile.gameData.characterUnclock[1].IsUnclock);
        Click("ShowAds");
        Assert.Equal(0, Interstitials);
    }

    [Fact]
    public void PremiumLayerBuysRemoveAdsHidesAndRestores()
    {
        Start(data);
        HUDSceneCtrl.Instance.ShowPremiumLayer();
        PremiumLayerCtrl layer = UnityEngine.Object.FindObjectOfType<PremiumLayerCtrl>();
        // Restore only writes a message to the console here.
        Assert.Contains("Restore on this platform not work", Output(() => Click("btnRestore")));
        Click("OnBuyPremiumClicked");
        Engine.Run(1f);
        // While the purchase is declined the layer stays open; once it is approved the layer
        // closes and ads are turned off.
        Assert.True(layer.gameObject.activeSelf);
        Assert.False(Profile.isPremiumGame);
        StandInStore.ApproveNextPurchase(RemoveAds);
        Click("OnBuyPremiumClicked");
        Engine.Run(1f);
        Assert.False(layer.gameObject.activeSelf);
        Assert.True(Profile.isPremiumGame);
        Assert.False(AdsService.Instance.isCanShowAds);
    }

    [Fact]
    public void SongListShowsAnInterstitialAndARewardedVideo()
    {
        Start(data);
        var rewards = new List<TypeReward>();
        Action<TypeReward> onReward = rewards.Add;
        AdsService.callbackRewardedVideo += onReward;
        Click("ShowAds");
        Click("ShowAds2");
        // callbackRewardedVideo is static, so the handler is removed before later tests run.
        AdsService.callbackRewardedVideo -= onReward;
        Assert.Equal(1, Interstitials);
        Assert.Equal(new[] { TypeReward.Ruby }, rewards);
    }


    [Fact]
    public void FailsShowInterstitialsEveryThirdFailOrOncePerInterval()
    {
        ChooseSong(2);
        // Starting from two games played, interstitials come on the third and sixth fails.
        Assert.Equal(new[] { 0, 0, 1, 1, 1, 2 }, Enumerable.Range(0, 6).Select(i => Fall()));
        Configs.ENABLE_DIE_ADS_INTERVAL = false;
        Assert.Equal(3, Fall());
        Assert.Equal(3, Fall());
        // With the interval flag off, the fail right after an ad shows none. Moving
        // lastTimeShowAds back INTERVAL_ADS_TIME plus one second lets the next fail show one.
        MainGameManager.Instance.lastTimeShowAds = DateTime.Now.AddSeconds(-Configs.INTERVAL_ADS_TIME - 1);
        Assert.Equal(4, Fall());
    }

    [Fact]
    public void FirstGameAndPremiumPlayerFailsShowNoInterstitial()
    {
        ChooseSong(0);
        Configs.DIE_INTERVAL_ADS_COUNT = 1;
        // Even with an ad due on every fail, the first game shows none, and it counts as one game
        // played.
        Assert.Equal(0, Fall());
        Assert.Equal(1, Profile.gameData.totalGamePlay);

        PlayerDataService.Instance.SetPremiumVersion(true);
        // Premium is saved in the data folder, so it holds after ChooseSong starts the game again.
        // DIE_INTERVAL_ADS_COUNT is set again on the configs of the new start.
        ChooseSong(2);
        Configs.DIE_INTERVAL_ADS_COUNT = 1;
        Assert.False(AdsService.Instance.isCanShowAds);
        Assert.Equal(0, Fall());
    }
}
