/*
 * Sets up the song selection screen each time it is enabled: it checks the Android permission,
 * fills the song scroll view and plays background music. It also offers buttons for interstitial
 * and rewarded ads and for the character layer.
 */
using Evvezo.Utils;
using UnityEngine;

public class SelectSongSceneCtrl : SingletonMono<SelectSongSceneCtrl>
{
    public InfinityScrollView songScrollView;

    bool isInitSongScrollView = false;

    void OnEnable()
    {
        SetUpUI();
        MoreMountains.Tools.Singleton<SoundPalette>.Instance.PlayBGM();
    }

    public void ShowAds()
    {
        SingletonMono<AdsService>.Instance.ShowInterstitialAds();
    }

    public void ShowAds2()
    {
        SingletonMono<AdsService>.Instance.ShowRewardedVideoAds(TypeReward.Ruby);
    }

    void SetUpUI()
    {
        HUDSceneCtrl.Instance.CheckAndroidPermission();
        var songListId = Singleton<PlayerDataService>.Instance.GetPlayerData().songList.Count;
        SetUpSongScrollView();
    }

    void SetUpSongScrollView()
    {
        // The first enable sizes the scroll view from the song config's count; later enables only
        // refresh its data, so the count stays as set the first time.
        if (!isInitSongScrollView)
        {
            int count = Singleton<ConfigManager>.Instance.configSongData.GetSongData().Count;
            songScrollView.Setup(count);
            songScrollView.InternalReload();

            isInitSongScrollView = true;
        }
        else
        {
            songScrollView.RefreshData();
        }
    }

    public void OnShowCharacterLayer()
    {
        HUDSceneCtrl.Instance.OnShowCharacterlayer();
    }

}
