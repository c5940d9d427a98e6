/*
 * Runs the startup loading screen. It loads the main game config, then the localization, store and
 * song configs in a fixed chain, and finally starts the services and opens song selection. Each
 * step sets currentStep before it starts, so OnRetryClicked can restart the chain at the step that
 * stopped. A step calls the next one only on success; any failure shows a localized message and
 * the retry button, and the chain ends there. Steps 2 to 4 go through DownloadGameConfig, which
 * uses the stored copy when its PlayerPrefs version matches the main config and otherwise
 * downloads the file, reporting the outcome through a ConfigCallBack.
 */
using System.Collections;
using System.Collections.Generic;
using Evvezo.Utils;
using DG.Tweening;
using FullSerializer;
using UnityEngine;
using UnityEngine.UI;


public class InitializeSceneCtrl : MonoBehaviour
{
    [Header("ProgressBar")]
    public RectTransform progressBar;
    public Image progressBarValue;

    public Text progressBarValuePercent;

    public Text progressBarMessage;

    [Space]
    public Button btnRetry;

    /// <summary>
    /// Step in progress, from 1 to 4. It stays 0 until Step1 runs, and OnRetryClicked only logs an
    /// error for any value outside 1 to 4.
    /// </summary>
    int currentStep = 0;

    /// <summary>
    /// Highest fill value shown so far, starting at 0. ShowProgressLoading ignores any value that
    /// is not above it, so a retry or a lower value never moves the bar back.
    /// </summary>
    float lastValueProgressValue;

    void Start()
    {
        // Options are loaded and localization is initialized before step 1, because step 1's first
        // message already comes from CyraraLocalization.GetString.
        SingletonMono<MainGameManager>.Instance.option = GenericSaveLoad.LoadObjectFromFile<OptionConfig>(GameConst.FILE_NAME_LOCAL_CONFIG_OPTION);
        SingletonMono<CyraraLocalization>.Instance.Init();
        Step1_DownloadMainConfig();
    }

    void ShowProgressLoading(float value)
    {
        // Example: after 0.4 is shown, a call with 0.2 or 0.4 changes nothing, while 0.5 tweens
        // the fill over one second and sets the text to "50%". The percentage is the raw product
        // and is not rounded.
        if (lastValueProgressValue < value)
        {
            progressBarValue.DOFillAmount(value, 1f).Play();
            lastValueProgressValue = value;
            progressBarValuePercent.text = (value * 100f) + "%";
        }
    }

    /// <summary>
    /// Shows textInfo; isProcessing only hides or shows the retry button.
    /// </summary>
    void ShowMessageLoading(bool isProcessing, string textInfo)
    {
        btnRetry.gameObject.SetActive(!isProcessing);
        progressBarMessage.text = textInfo;
    }

    public void OnRetryClicked()
    {
        // Only the step that failed runs again. Results of earlier steps stay in MainGameManager
        // and ConfigManager, so a failure in step 3 retries from step 3 with the same main config.
        switch (currentStep)
        {
            case 1:
                Step1_DownloadMainConfig();
                break;
            case 2:
                Step2_DownloadConfigLocalization();
                break;
            case 3:
                Step3_DownloadConfigIAP();
                break;
            case 4:
                Step4_DownloadConfigSong();
                break;
            default:
                Debug.LogError("Wrong Step re-Download");
                break;
        }
    }

    public void Step1_DownloadMainConfig()
    {
        Debug.Log("Step 1");
        currentStep = 1;
        // Passing 0 has no visible effect once the bar has moved, because ShowProgressLoading only
        // moves forward.
        ShowProgressLoading(0);
        ShowMessageLoading(true, SingletonMono<CyraraLocalization>.Instance.GetString(100));
        bool isNeedDownload = false;
        GameConfigs currentConfig = null;
        var localGameConfig = GameConst.FILE_NAME_LOCAL_CONFIG_MAIN;
        // The stored copy is tried first, then the bundled copy under Resources. data stays null
        // only when neither exists, and then the main config must be downloaded.
        byte[] data = FileUtilities.LoadFile(localGameConfig);
        if (data == null)
        {
            data = GetBinaryDataFromFileInCacheResource(localGameConfig);
        }
        if (data == null)
        {
            isNeedDownload = true;
        }
        else
        {
            string jsonstring = System.Text.Encoding.UTF8.GetString(data);
            // The stored main config goes through FileUtilities.DecodeData before parsing, whereas
            // the downloaded text below is parsed exactly as it arrives.
            string convert = FileUtilities.DecodeData(jsonstring);
            fsData fsdata = fsJsonParser.Parse(convert);
            // A parse or deserialization failure does not stop the step; it only marks that a
            // download is required.
            try
            {
                if (FileUtilities.JSONSerializer.TryDeserialize(fsdata, ref currentConfig).Failed)
                {
                    isNeedDownload = true;
                }
                else
                {
                    Debug.Log("Local game config version read: " + currentConfig.version);
                    // The versions of the local copy are written to PlayerPrefs only where none is
                    // stored yet (the bundled files); steps 2 to 4 store each file's version when
                    // they save it, so the later steps compare the downloaded versions with the
                    // files actually stored on disk.
                    PlayerPrefs.SetInt(GameConst.PREF_CONFIG_LOCALIZATION_VERSION, PlayerPrefs.GetInt(GameConst.PREF_CONFIG_LOCALIZATION_VERSION, currentConfig.ConfigLocalization_Version));
                    PlayerPrefs.SetInt(GameConst.PREF_CONFIG_IAP_DATA_VERSION, PlayerPrefs.GetInt(GameConst.PREF_CONFIG_IAP_DATA_VERSION, currentConfig.ConfigIAPData_Version));
                    PlayerPrefs.SetInt(GameConst.PREF_CONFIG_SONGDATA_VERSION, PlayerPrefs.GetInt(GameConst.PREF_CONFIG_SONGDATA_VERSION, currentConfig.ConfigSongData_Version));
                }
            }
            catch
            {
                isNeedDownload = true;
            }
        }

        // With no network, step 1 can continue only with a local config that deserialized.
        // Otherwise it shows message 101 and the retry button.
        if (Application.internetReachability == NetworkReachability.NotReachable)
        {
            if (isNeedDownload)
            {
                ShowMessageLoading(false, SingletonMono<CyraraLocalization>.Instance.GetString(101));
            }
            else
            {
                // The offline path keeps the local versions already in PlayerPrefs, so steps 2 to
                // 4 take their stored copies when the versions match.
                SingletonMono<MainGameManager>.Instance.mainGameConfigs = currentConfig;
                Debug.Log("Failed to download game data from the Internet, using local game config");
                Step2_DownloadConfigLocalization();
            }
        }
        else
        {
            // When the device is online, the main config is always downloaded, even if a local
            // copy was read. A failed download stops at the retry button, and the local copy read
            // above is not used on this path.
            DownloadFileUtil.Instance.OnDownloadFile(SingletonMono<MainGameManager>.Instance.mainGameConfigUrl, resultCallback =>
            {
                if (resultCallback != null && resultCallback.www != null && string.IsNullOrEmpty(resultCallback.www.error))
                {
                    var downloadedText = resultCallback.www.text;
                    fsData fsdata = fsJsonParser.Parse(downloadedText);
                    currentConfig = null;
                    try
                    {
                        if (FileUtilities.JSONSerializer.TryDeserialize(fsdata, ref currentConfig).Failed)
                        {
                            Debug.Log("Could not de-serialize game data downloaded from server");
                            ShowMessageLoading(false, SingletonMono<CyraraLocalization>.Instance.GetString(102));
                        }
                        else
                        {
                            SingletonMono<MainGameManager>.Instance.mainGameConfigs = currentConfig;
                            // The downloaded config is saved to the same local file that step 1
                            // reads, so a later start without network can use it.
                            GenericSaveLoad.SaveObjectToFile<GameConfigs>(currentConfig, localGameConfig);
                            Debug.Log("New game config data loaded, version: " + currentConfig.version);
                            Step2_DownloadConfigLocalization();
                        }
                    }
                    catch
                    {
                        Debug.Log("Could not de-serialize game data downloaded from server");
                        ShowMessageLoading(false, SingletonMono<CyraraLocalization>.Instance.GetString(102));
                    }
                }
                else
                {
                    // resultCallback.www can be null when this branch runs, so its error is read
                    // only when it is set.
                    if (resultCallback != null && resultCallback.www != null)
                    {
                        Debug.LogWarning("Fail To downloaded from server:" + resultCallback.www.error);
                    }
                    ShowMessageLoading(false, SingletonMono<CyraraLocalization>.Instance.GetString(103));
                }
            }, process =>
            {
                // Download progress only lifts the bar to 0.2, whatever the reported progress
                // value is.
                ShowProgressLoading(0.2f);
            }, 10f, 3);
        }
    }

    /// <summary>
    /// Localization must be loaded before store and song data, because their failure messages come
    /// from CyraraLocalization.GetString.
    /// </summary>
    public void Step2_DownloadConfigLocalization()
    {
        Debug.Log("Step 2");
        currentStep = 2;
        var cloudConfigData = SingletonMono<MainGameManager>.Instance.mainGameConfigs;
        // PlayerPrefs.GetInt returns 0 when no version is stored, so with nothing stored the file
        // counts as current only if the main config's version is 0.
        var currentCodeConfigVersion = PlayerPrefs.GetInt(GameConst.PREF_CONFIG_LOCALIZATION_VERSION);
        var cloudConfigVersion = cloudConfigData.ConfigLocalization_Version;
        // isSameVersion lets DownloadGameConfig skip the download when the stored file is current.
        // It has no effect when there is no non-empty local copy.
        bool isSameVersion = currentCodeConfigVersion == cloudConfigVersion;
        string remoteLink = SingletonMono<MainGameManager>.Instance.mainGameConfigs.ConfigLocalization_Link;
        string localLink = GameConst.FILE_NAME_LOCAL_CONFIG_LOCALIZATION;
        // The bar is set to 0.4 here and again through DownloadGameConfig's percentAdd. Download
        // progress then adds up to 0.1, so the bar reaches at most 0.5.
        ShowProgressLoading(0.4f);
        DownloadGameConfig((res) =>
        {
            // A false result shows nothing here; DownloadGameConfig has already shown the retry
            // button on a download error or when offline.
            if (res.result)
            {
                var data = res.data;
                ConfigString cloudConfigString = new ConfigString();
                // The text is parsed into a fresh ConfigString, which is installed only if it
                // parsed and holds at least one entry. A bad or empty file therefore leaves the
                // strings already loaded in place and shows message 102.
                bool isAppendSuccess = cloudConfigString.AppendConfigFromData(data);
                if (!isAppendSuccess || cloudConfigString == null || cloudConfigString.count < 1)
                {
                    ShowMessageLoading(false, SingletonMono<CyraraLocalization>.Instance.GetString(102));
                }
                else
                {
                    Singleton<ConfigManager>.Instance.configString = cloudConfigString;
                    // The file and its PlayerPrefs version are written together, even when the
                    // text came from the local copy, so the next start's version check compares
                    // against this file.
                    GenericSaveLoad.SaveTextToFile(data, GameConst.FILE_NAME_LOCAL_CONFIG_LOCALIZATION);
                    PlayerPrefs.SetInt(GameConst.PREF_CONFIG_LOCALIZATION_VERSION, SingletonMono<MainGameManager>.Instance.mainGameConfigs.ConfigLocalization_Version);
                    // CyraraLocalization gets the new strings and resets its language here, so the
                    // messages shown in steps 3 and 4 come from this config.
                    SingletonMono<CyraraLocalization>.Instance.SetConfigString(Singleton<ConfigManager>.Instance.configString);
                    SingletonMono<CyraraLocalization>.Instance.SetDefaultLanguage();
                    Step3_DownloadConfigIAP();
                }
            }
        }, isSameVersion, localLink, remoteLink, 0.4f, 0.1f);
    }

    public void Step3_DownloadConfigIAP()
    {
        Debug.Log("Step 3");
        currentStep = 3;
        var cloudConfigData = SingletonMono<MainGameManager>.Instance.mainGameConfigs;
        var currentCodeConfigVersion = PlayerPrefs.GetInt(GameConst.PREF_CONFIG_IAP_DATA_VERSION);
        var cloudConfigVersion = cloudConfigData.ConfigIAPData_Version;
        bool isSameVersion = currentCodeConfigVersion == cloudConfigVersion;
        string remoteLink = SingletonMono<MainGameManager>.Instance.mainGameConfigs.ConfigIAPData_Link;
        string localLink = GameConst.FILE_NAME_LOCAL_CONFIG_IAP_DATA;
        // The bar shows 0.6 here, then DownloadGameConfig lifts it to 0.7. At half download
        // progress it shows 0.7 + 0.5 × 0.1 = 0.75.
        ShowProgressLoading(0.6f);
        DownloadGameConfig((res) =>
        {
            if (res.result)
            {
                var data = res.data;
                ConfigIAPData cloudConfigIAPData = new ConfigIAPData();
                bool isAppendSucess = cloudConfigIAPData.AppendConfigFromData(data);
                // Same rule as step 2: store data that failed to parse or is empty shows message
                // 102 and the retry button, and ConfigManager keeps its previous store data.
                if (!isAppendSucess || cloudConfigIAPData == null || cloudConfigIAPData.count < 1)
                {
                    ShowMessageLoading(false, SingletonMono<CyraraLocalization>.Instance.GetString(102));
                }
                else
                {
                    // IEStepFinal later reads the product ID lists from this object to initialize
                    // the store.
                    Singleton<ConfigManager>.Instance.configIAPData = cloudConfigIAPData;
                    GenericSaveLoad.SaveTextToFile(data, GameConst.FILE_NAME_LOCAL_CONFIG_IAP_DATA);
                    PlayerPrefs.SetInt(GameConst.PREF_CONFIG_IAP_DATA_VERSION, SingletonMono<MainGameManager>.Instance.mainGameConfigs.ConfigIAPData_Version);
                    Step4_DownloadConfigSong();
                }
            }
        }, isSameVersion, localLink, remoteLink, 0.7f, 0.1f);
    }

    public void Step4_DownloadConfigSong()
    {
        Debug.Log("Step 4");
        currentStep = 4;
        var cloudConfigData = SingletonMono<MainGameManager>.Instance.mainGameConfigs;
        var currentCodeConfigVersion = PlayerPrefs.GetInt(GameConst.PREF_CONFIG_SONGDATA_VERSION);
        var cloudConfigVersion = cloudConfigData.ConfigSongData_Version;
        bool isSameVersion = currentCodeConfigVersion == cloudConfigVersion;
        string remoteLink = SingletonMono<MainGameManager>.Instance.mainGameConfigs.ConfigSongData_Link;
        string localLink = GameConst.FILE_NAME_LOCAL_CONFIG_SONGDATA;
        ShowProgressLoading(0.8f);
        DownloadGameConfig((res) =>
        {
            if (res.result)
            {
                var data = res.data;
                ConfigSongData cloudConfigSongData = new ConfigSongData();
                bool isAppendSucess = cloudConfigSongData.AppendConfigFromData(data);
                if (!isAppendSucess || cloudConfigSongData == null || cloudConfigSongData.count < 1)
                {
                    ShowMessageLoading(false, SingletonMono<CyraraLocalization>.Instance.GetString(102));
                }
                else
                {
                    // Only a parsed, non-empty song list is installed. SelectSongSceneCtrl sizes
                    // its song list from this data.
                    Singleton<ConfigManager>.Instance.configSongData = cloudConfigSongData;
                    GenericSaveLoad.SaveTextToFile(data, GameConst.FILE_NAME_LOCAL_CONFIG_SONGDATA);
                    PlayerPrefs.SetInt(GameConst.PREF_CONFIG_SONGDATA_VERSION, SingletonMono<MainGameManager>.Instance.mainGameConfigs.ConfigSongData_Version);
                    // Step_Final is reached only after all four configs have been loaded in order.
                    Step_Final();
                }
            }
        }, isSameVersion, localLink, remoteLink, 0.9f, 0.1f);
    }

    void Step_Final()
    {
        // It runs as a coroutine so the full bar can stay on screen for a second before the store
        // is initialized.
        StartCoroutine(IEStepFinal());
    }

    IEnumerator IEStepFinal()
    {
        Debug.Log("FINAL STEP");
        // Attribution, player data, Firebase and local notifications start only after every config
        // is loaded, since InitAppFlyer reads its keys from the main config.
        InitAppFlyer();
        Singleton<PlayerDataService>.Instance.Init();
        SingletonMono<FirebaseManager>.Instance.Init();
        SingletonMono<LocalPushManager>.Instance.Initial();

        ShowProgressLoading(1);
        yield return new WaitForSeconds(1f);

        // The store receives the three product ID lists from the step 3 config. The scene change
        // happens only inside its completion callback.
        IAPService.Instance.Init(Singleton<ConfigManager>.Instance.configIAPData.consumableProductIDs, Singleton<ConfigManager>.Instance.configIAPData.nonConsumableProductIDs, Singleton<ConfigManager>.Instance.configIAPData.subscriptionProductIDs, (onComplete) =>
        {
            SingletonMono<AnalycticService>.Instance.LogEvent("Game_Start");
            // This needs PlayerDataService, which was initialized earlier in this coroutine; a
            // premium player has ads turned off.
            CheckPremiumVersion();
            // Both outcomes show the HUD and open song selection, and a store failure is only
            // logged. Opening with destroy set removes this loading screen's instance.
            if (onComplete)
            {
                Debug.Log("INIT STORE COMPLTE");
                SingletonMono<MainGameManager>.Instance.ShowHUD();
                SingletonMono<MainGameManager>.Instance.OpeneScene(SceneNameConst.SELECT_SONG_SCENE, true);
            }
            else
            {
                Debug.LogError("INIT STORE FAILED - MAKE SURE YOU ALREADY LOG GMAIL - BUT still let user play game");

                SingletonMono<MainGameManager>.Instance.ShowHUD();
                SingletonMono<MainGameManager>.Instance.OpeneScene(SceneNameConst.SELECT_SONG_SCENE, true);
            }

        });
    }

    /// <summary>
    /// Gets one config's text and reports it through configCallback. It uses the local copy when
    /// its version is current and otherwise downloads the file. percentAdd is the bar value at the
    /// start, and percentCoff is the share of the bar that download progress fills.
    /// </summary>
    public void DownloadGameConfig(System.Action<ConfigCallBack> configCallback, bool isSameVersion, string localLink, string remoteLink, float percentAdd, float percentCoff)
    {
        ShowProgressLoading(percentAdd);
        byte[] data = FileUtilities.LoadFile(localLink);
        if (data == null)
        {
            data = GetBinaryDataFromFileInCacheResource(localLink);
        }
        string configData = string.Empty;
        if (data != null)
        {
            Debug.Log("localData exit" + localLink);
            string jsonstring = System.Text.Encoding.UTF8.GetString(data);
            configData = FileUtilities.DecodeData(jsonstring);
            // An empty decoded string counts as missing, so the version check only applies to a
            // non-empty local copy.
            if (configData.Length > 0)
            {
                if (isSameVersion)
                {
                    Debug.Log("NO NEED UPDATE " + localLink);
                    // The callback gets result true and isLocal true; the caller still parses the
                    // text and may reject it.
                    configCallback(new ConfigCallBack(true, configData, true));
                    return;
                }
            }
        }
        else
        {
            Debug.Log("localData null" + localLink);
        }

        if (Application.internetReachability == NetworkReachability.NotReachable)
        {
            // Offline with an outdated or missing copy gives result false and shows the retry
            // button.
            ShowMessageLoading(false, SingletonMono<CyraraLocalization>.Instance.GetString(101));
            // The callback gets result false only after the retry button is already shown, so
            // callers show nothing of their own.
            configCallback(new ConfigCallBack(false, string.Empty, false));
        }
        else
        {
            // On success the raw downloaded text is passed on without DecodeData, unlike the local
            // copy. On failure, message 103 and the retry button are shown before the callback
            // receives result false.
            DownloadFileUtil.Instance.OnDownloadFile(remoteLink, resultCallback =>
            {
                if (resultCallback != null && resultCallback.www != null && string.IsNullOrEmpty(resultCallback.www.error))
                {
                    configData = resultCallback.www.text;
                    configCallback(new ConfigCallBack(true, configData, false));
                }
                else
                {
                    Debug.Log("Fail To downloaded from server");
                    ShowMessageLoading(false, SingletonMono<CyraraLocalization>.Instance.GetString(103));
                    configCallback(new ConfigCallBack(false, string.Empty, false));
                }
            }, process =>
            {
                ShowProgressLoading(percentAdd + process * percentCoff);
            }, 10f, 3);
        }
    }

    private byte[] GetBinaryDataFromFileInCacheResource(string localConfigFile)
    {
        // Bundled copies live under Resources/LocalConfigFirstTime with the same name as the local
        // file. The method returns null when no such TextAsset exists.
        var name = "LocalConfigFirstTime/" + localConfigFile;
        var textAs = Resources.Load<TextAsset>(name);
        if (textAs != null)
        {
            return textAs.bytes;
        }
        return null;
    }

    void CheckPremiumVersion()
    {
        bool isPremiumVersion = Singleton<PlayerDataService>.Instance.GetPlayerData().isPremiumGame;
        // This is read when the store finishes initializing; a premium player gets ads switched
        // off.
        SingletonMono<AdsService>.Instance.isCanShowAds = !isPremiumVersion;
    }

    void InitAppFlyer()
    {
        // When the main config disables attribution, nothing is set up and IsAppFlyerInit keeps
        // its current value.
        if (!SingletonMono<MainGameManager>.Instance.mainGameConfigs.APPFLYER_ENABLE)
        {
            return;
        }
        AppsFlyer.init(SingletonMono<MainGameManager>.Instance.mainGameConfigs.APPFLYER_ANDROID_DEV_KEY);
        AppsFlyer.loadConversionData("StartUp");
        AppsFlyer.setAppsFlyerKey(SingletonMono<MainGameManager>.Instance.mainGameConfigs.APPFLYER_ANDROID_DEV_KEY);
        AppsFlyer.setAppID(Application.identifier);
        SingletonMono<AnalycticService>.Instance.IsAppFlyerInit = true;
    }

    void InitTapStream()
    {
        Tapstream.Config tapConfig = new Tapstream.Config();
        Tapstream.Create(SingletonMono<MainGameManager>.Instance.mainGameConfigs.TS_ACC_NAME, SingletonMono<MainGameManager>.Instance.mainGameConfigs.TS_SECRET_SDK, tapConfig);
    }

}

/// <summary>
/// Result of DownloadGameConfig. result tells whether data holds text to parse, data is empty on
/// failure, and isLocal is true only when the stored copy was used without a download.
/// </summary>
public class ConfigCallBack
{
    public bool result;
    public string data;
    public bool isLocal;
    public ConfigCallBack()
    {

    }

    public ConfigCallBack(bool _result, string _data, bool _isLocal)
    {
        result = _result;
        data = _data;
        isLocal = _isLocal;
    }
}
