/*
 * Drives the main menu HUD and routes button presses to scenes and popups. It keeps the life
 * counter, a life-refill countdown and a 24-hour infinite-heart timer in step with player data. On
 * enable it redraws and subscribes to player-data life events, whose handlers run the same redraw,
 * and on disable it unsubscribes. Refill is worked out from the stored last-refill time, then a
 * per-second coroutine ticks the remainder and calls AddPlayerLife again when it ends, so
 * countdowns chain until lives reach the maximum. Most popups are serialized references shown with
 * a click sound, but the buy-diamond layer is built from its prefab on first use.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Evvezo.CrossPromotion;
using Evvezo.PianoChallenge.Song;
using Evvezo.Utils;
using MoreMountains.Tools;
using UnityEngine;
using UnityEngine.UI;

public class HUDSceneCtrl : PersistentSingleton<HUDSceneCtrl>
{
    [Header("HUD")] public GameObject profileHUD;
    bool isShowHUD = false;

    [Header("Life Properties")] public Text lbLife;
    public GameObject settingBtn;
    public GameObject lifeCountDownObj;
    public Image lifeCountDownFill;

    [Header("BuyPremiumLayer")] public GameObject premiumLayerPrefab;
    bool isInitPremiumLayer;
    PremiumLayerCtrl premiumLayerCtrl;

    [Header("BuyMoreDiamond")] public GameObject buyDiamondLayerPrefab;
    bool isInitBuyDiamondLayer;
    BuyDiamondLayerCtrl buyDiamondLayerCtrl;
    public CanvasGroup CGMessage;
    public Text lbMessage;

    /// <summary>
    /// Song id replayed by PlayPreviousSong; it stays 0 until SetupPreviousSong is called.
    /// </summary>
    int previousIdSong;

    //Song:
    [SerializeField] LeaderBoardUICtrl leaderBoardUICtrl;
    [SerializeField] CharacterLayerCtrl characterLayerCtrl;
    [SerializeField] GiftSongCtrl giftSongCtrl;
    [SerializeField] GiftCharacterCtrl giftCharacterCtrl;
    [SerializeField] NoticeUnlockCtrl noticeUnlockCtrl;

    [Header("PermissionAndroid")]
    [SerializeField] PermissionAndroidLayerCtrl permissionAndroidLayerCtrl;

    [Header("Infinity Heart")]
    [SerializeField] Text lbHeartDuration;
    [SerializeField] GameObject infinityHeartObj;
    [SerializeField] GameObject normalHeartObj;
    /// <summary>
    /// Seconds left in the current refill countdown, written by CountDownSecond on each tick.
    /// </summary>
    public int TimeCountDown = 0;
    /// <summary>
    /// Cached and reused on every tick of the infinite-heart loop.
    /// </summary>
    private WaitForSeconds timeDelayPerSecond = new WaitForSeconds(1);

    void Start()
    {
        SingletonMono<InHouseCrossPromotion>.Instance.ShowCrossAds();
    }

    void OnEnable()
    {
        // Redrawing first shows the current state; the subscription that follows only covers later
        // changes.
        RefreshUI();
        RegisterDataEvent();
    }

    void OnDisable()
    {
        // Unsubscribing here keeps player-data events from calling into a disabled HUD.
        UnRegisterDataEvent();
    }

    void CheckCurrentLife()
    {
        // The stored value is treated as seconds since TimeHelper.dt1970, because it is subtracted
        // from TotalSeconds.
        long lastTimeStartFillLife = PlayerDataService.instance.GetPlayerData().lastAddLifeMillisecond;
        TimeSpan ts = DateTime.Now - TimeHelper.dt1970;
        int passedSecond = (int)(ts.TotalSeconds - lastTimeStartFillLife);
        // Example with a refill period of 300 s and 750 s passed: refilLife = 2 and coolingSecond
        // = 150, so two lives are added and the countdown starts at 150.
        int refilLife = passedSecond / SingletonMono<MainGameManager>.instance.mainGameConfigs.PLAYER_REFILL_LIFE_SECOND;
        int coolingSecond = passedSecond - refilLife * SingletonMono<MainGameManager>.instance.mainGameConfigs.PLAYER_REFILL_LIFE_SECOND;
        AddPlayerLife(refilLife, coolingSecond);
    }

    void AddPlayerLife(int lifeAdd, int coolingSecond)
    {
        PlayerDataService.instance.AddLiveByCountDown(lifeAdd);
        // Seconds left until the next life, which is the period minus the part already elapsed. A
        // value of 0 for coolingSecond gives a full period.
        int timeAppeared = SingletonMono<MainGameManager>.instance.mainGameConfigs.PLAYER_REFILL_LIFE_SECOND - coolingSecond;
        // Below the maximum the countdown restarts; at or above it the countdown is stopped and
        // hidden.
        if (PlayerDataService.instance.GetPlayerData().live < SingletonMono<MainGameManager>.instance.mainGameConfigs.PLAYER_MAX_LIFE)
        {
            // Started by name so StopCoroutine("CountDownSecond") can end it; a running copy is
            // stopped first, so only one countdown runs.
            StopCoroutine("CountDownSecond");
            StartCoroutine("CountDownSecond", timeAppeared);
        }
        else
        {
            StopCoroutine("CountDownSecond");
            lifeCountDownObj.SetActive(false);
        }
    }

    IEnumerator CountDownSecond(int totalSecond)
    {
        TimeCountDown = totalSecond;
        lifeCountDownObj.SetActive(true);
        while (TimeCountDown > 0)
        {
            TimeCountDown--;
            // The fill shows elapsed progress over a full period. With a period of 300 s, starting
            // at 150 gives about 0.503 after the first tick and 1 at zero.
            lifeCountDownFill.fillAmount = 1 - ((float)TimeCountDown / SingletonMono<MainGameManager>.instance.mainGameConfigs.PLAYER_REFILL_LIFE_SECOND);
            yield return new WaitForSeconds(1);
        }
        lifeCountDownObj.SetActive(false);
        // Grants one life and re-enters AddPlayerLife with a full period, which starts the next
        // countdown if lives are still below the maximum.
        AddPlayerLife(1, 0);
    }

    public void ShowMessage(string text)
    {
        lbMessage.text = text;
        CGMessage.blocksRaycasts = true;
        // Fades the message group in while it blocks raycasts, so input behind it is caught.
        StartCoroutine(MMFade.FadeCanvasGroup(CGMessage, 0.5f, 1));
    }

    public void CheckAndroidPermission()
    {

        // The request is shown only if the stored flag is 0 or unset, it has not yet been shown in
        // this game manager, and storage permission is not granted.
        if (PlayerPrefs.GetInt(GameConst.PERMISSION_REQUEST, 0) == 0
        && !SingletonMono<MainGameManager>.Instance.IsShowPermissionRequest
        && AndroidPermissionsManager.IsPermissionGranted(GameConst.STORAGE_PERMISSION) == false)
        {
            permissionAndroidLayerCtrl.ShowRequestPermission();
            // Setting this flag keeps later calls from showing the request again.
            SingletonMono<MainGameManager>.Instance.IsShowPermissionRequest = true;
        }
    }

    public void SetupPreviousSong(int id)
    {
        previousIdSong = id;
    }

    public void PlayPreviousSong()
    {
        PlayerDataService.Instance.SetSong(previousIdSong);
        SingletonMono<MainGameManager>.Instance.OpenPlaySceneUnity();
    }

    void RefreshUI()
    {
        PlayerDataModel model = PlayerDataService.Instance.GetPlayerData();
        // Refill is only worked out below the maximum, so a full life count hides nothing and
        // starts no countdown here.
        if (PlayerDataService.instance.GetPlayerData().live < SingletonMono<MainGameManager>.instance.mainGameConfigs.PLAYER_MAX_LIFE)
        {
            CheckCurrentLife();
        }
        lbLife.text = string.Format("{0:#,0.#}", PlayerDataService.instance.GetPlayerData().live.ToString());
        CheckHeartStatus();
    }

    void OnLifeChange()
    {
        RefreshUI();
    }

    void CheckHeartStatus()
    {
        TimeSpan timeSpan = DateTime.Now - TimeHelper.dt1970;
        long passedSecond = (long)(timeSpan.TotalSeconds - PlayerDataService.Instance.GetPlayerData().last24HourFreeLifeActive);
        // The infinite heart is active within 86400 s, one day, of its activation time.
        if (passedSecond <= 86400)
        {
            infinityHeartObj.SetActive(true);
            normalHeartObj.SetActive(false);
            // Passes the elapsed seconds; the coroutine turns them into the time remaining.
            StartCoroutine(IERunInfinityHeartCountDown(passedSecond));
        }
        else
        {
            infinityHeartObj.SetActive(false);
            normalHeartObj.SetActive(true);
        }
    }

    IEnumerator IERunInfinityHeartCountDown(long timeLeft)
    {
        // The label stays empty for the first second, because it is only written after each wait.
        // For example, 3600 s elapsed leaves 82800 s, so the first label reads 22:59:59.
        lbHeartDuration.text = "";
        long remainTime = 86400 - timeLeft;
        while (remainTime > 0)
        {
            yield return timeDelayPerSecond;
            remainTime -= 1;
            TimeSpan time = TimeSpan.FromSeconds(remainTime);
            lbHeartDuration.text = string.Format("{0:D2}:{1:D2}:{2:D2}", time.Hours, time.Minutes, time.Seconds);
        }
        // When the day runs out, the HUD falls back to the normal heart display.
        infinityHeartObj.SetActive(false);
        normalHeartObj.SetActive(true);
    }

    void OnInfinityLifeChange()
    {
        CheckHeartStatus();
        // Stops the refill countdown and hides it when the infinite-life state changes.
        StopCoroutine("CountDownSecond");
        lifeCountDownObj.SetActive(false);
    }

    void RegisterDataEvent()
    {
        PlayerDataService.Instance.OnLifeChange += OnLifeChange;
        PlayerDataService.Instance.OnInfinityLifeChange += OnInfinityLifeChange;
    }

    void UnRegisterDataEvent()
    {
        PlayerDataService.Instance.OnLifeChange -= OnLifeChange;
        PlayerDataService.Instance.OnInfinityLifeChange -= OnInfinityLifeChange;
    }

    public void ShowPremiumLayer()
    {
        MoreMountains.Tools.Singleton<SoundPalette>.Instance.PlaySoundEffect(SoundPalette.SOUND_EFFECT.CLICK);
        SingletonMono<MainGameManager>.instance.OpeneScene(SceneNameConst.SHOP_SCENE);
    }

    public void ShowBuyDiamondLayer()
    {
        if (!isInitBuyDiamondLayer)
        {
            // The layer is created once, parented under this HUD and centred. Later calls reuse
            // the same controller.
            GameObject buyDiamondLayer = Instantiate(buyDiamondLayerPrefab, transform);
            buyDiamondLayer.transform.localPosition = Vector3.zero;
            buyDiamondLayerCtrl = buyDiamondLayer.GetComponent<BuyDiamondLayerCtrl>();
            buyDiamondLayerCtrl.Show();
            isInitBuyDiamondLayer = true;
        }
        else
        {
            buyDiamondLayerCtrl.Show();
        }
    }

    public void HideBuyDiamondLayer()
    {
        // ShowBuyDiamondLayer must have run first, because buyDiamondLayerCtrl is only assigned
        // there.
        buyDiamondLayerCtrl.Hide();
    }

    //Song:
    public void CheckGiftResult()
    {
        // The two flags are checked independently, so both gift popups can open in one call; the
        // flags are not cleared here.
        if (PlayerDataService.Instance.GetPlayerData().isGiftSong)
        {
            OnShowGiftSong();
        }
        if (PlayerDataService.Instance.GetPlayerData().isGiftCharacter)
        {
            OnShowGiftCharacter();
        }
    }

    //events:
    public void OnBuyDiamondClicked()
    {
        ShowPremiumLayer();
    }

    public void OnPlayClicked()
    {
        SingletonMono<MainGameManager>.Instance.OpeneScene(SceneNameConst.PLAY_SCENE);
    }

    public void OnSettingClicked()
    {
        SingletonMono<MainGameManager>.Instance.OpeneScene(SceneNameConst.SETTING_SCENE);
        MoreMountains.Tools.Singleton<SoundPalette>.Instance.PlaySoundEffect(SoundPalette.SOUND_EFFECT.CLICK);
    }

    public void OnShowLeaderBoard(int currentIndex)
    {
        leaderBoardUICtrl.gameObject.SetActive(true);
        leaderBoardUICtrl.OnShow(currentIndex, LeaderBoardUICtrl.TypeUpdate.NoUpdate);
        MoreMountains.Tools.Singleton<SoundPalette>.Instance.PlaySoundEffect(SoundPalette.SOUND_EFFECT.CLICK);
    }

    //Song:
    public void OnShowCharacterlayer()
    {
        characterLayerCtrl.OnShow();
        MoreMountains.Tools.Singleton<SoundPalette>.Instance.PlaySoundEffect(SoundPalette.SOUND_EFFECT.CLICK);
    }

    public void OnShowGiftSong() {
        giftSongCtrl.OnShow();
        MoreMountains.Tools.Singleton<SoundPalette>.Instance.PlaySoundEffect(SoundPalette.SOUND_EFFECT.CLICK);
    }

    public void OnShowGiftCharacter() {
        giftCharacterCtrl.OnShow();
        MoreMountains.Tools.Singleton<SoundPalette>.Instance.PlaySoundEffect(SoundPalette.SOUND_EFFECT.CLICK);
    }

    public void OnShowNoticeUnlock(string songName, Sprite bgSongItem,bool isLock) {
        noticeUnlockCtrl.OnShow(songName, bgSongItem,isLock);
        MoreMountains.Tools.Singleton<SoundPalette>.Instance.PlaySoundEffect(SoundPalette.SOUND_EFFECT.CLICK);
    }
}
