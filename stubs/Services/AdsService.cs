// Stand-in for the game's ad service (not its maker's code): logs the interstitials it may show, counts them, and plays rewarded videos to their end.
using System.Collections;
using MoreMountains.Tools;
using UnityEngine;

public enum TypeReward { Ruby }

public class AdsService : PersistentSingleton<AdsService>
{
    public static AdsService instance => Instance;
    public static System.Action<TypeReward> callbackRewardedVideo;
    public bool isCanShowAds = true;

    /// <summary>Interstitials shown by this object, for tests of ad pacing.</summary>
    public int InterstitialsShown { get; private set; }

    public void SetConditionalSpaceShowAds(bool isShow)
    {
        Debug.Log("AdsService: ad space " + (isShow ? "open" : "closed"));
    }

    public void ShowInterstitialAds()
    {
        if (!isCanShowAds)
        {
            Debug.Log("AdsService: interstitial skipped, ads are off");
            return;
        }
        InterstitialsShown++;
        Debug.Log("AdsService: interstitial shown (" + InterstitialsShown + ")");
    }

    /// <summary>The video plays to its end on the next frame, then callbackRewardedVideo gets the reward.</summary>
    public void ShowRewardedVideoAds(TypeReward type)
    {
        Debug.Log("AdsService: rewarded video for " + type);
        StartCoroutine(FinishVideo(type));
    }

    IEnumerator FinishVideo(TypeReward type)
    {
        yield return null;
        callbackRewardedVideo?.Invoke(type);
    }
}
