/// <summary>
/// Central store of constant strings and a few static values: app version, preference keys,
/// analytics and ad event names, ad provider identifiers, service names and local config file
/// names. It also has an accessor that fetches the global secret key at run time.
/// </summary>
public class GameConst
{
    public const string unityServiceId = "YOUR_UNITY_SERVICE_ID";

    #region COMMON
    public static long secondAdd = 0; //Test Only
    /// <summary>
    /// VERSION and BUILD_NUMBER are static readonly rather than const, so they are read at run time
    /// instead of being copied into calling code.
    /// </summary>
    public readonly static string VERSION = "2.9.0";
    public readonly static string BUILD_NUMBER = "1801251142"; //Day & Time
    #endregion

    #region THEME

    public const string CACHE_THEME_PREF = "CACHE_THEME_PREF";

    #endregion THEME

    #region Image
    public static bool isAuto;
    #endregion
    #region PREF_KEYS

    /// <summary>
    /// Event names for the full-screen ad lifecycle, from game ready and request through show,
    /// click, finish and expiry.
    /// </summary>
    public const string ADS_GAME_READY = "FullAds_Game_Ready";
    public const string ADS_REQUEST = "FullAds_Request";
    public const string ADS_REQUEST_FAILED = "FullAds_Request_Failed";
    public const string ADS_REQUEST_SUCCESS = "FullAds_Request_Success";
    public const string ADS_BEGIN_SHOW = "FullAds_Show";
    public const string ADS_FINISH = "FullAds_Finish";
    public const string ADS_CLICK = "FullAds_Click";
    public const string ADS_EXPIRED = "FullAds_Expired";

    /// <summary>
    /// Gameplay button labels; simple_ and multi_ end in an underscore, unlike bonus and start.
    /// </summary>
    public const string GAMEPLAY_BUTTON_BONUS = "bonus";
    public const string GAMEPLAY_BUTTON_START = "start";
    public const string GAMEPLAY_BUTTON_SIMPLE = "simple_";
    public const string GAMEPLAY_BUTTON_MULTI = "multi_";

    /// <summary>
    /// Event names for the video ad lifecycle, including a show error and a cancel step that the
    /// full-screen set does not have.
    /// </summary>
    public const string VIDEOADS_REQUEST = "VideoAds_Request";
    public const string VIDEOADS_REQUEST_FAILED = "VideoAds_Request_Failed";
    public const string VIDEOADS_REQUEST_SUCCESS = "VideoAds_Request_Success";
    public const string VIDEOADS_SHOW = "VideoAds_Show";
    public const string VIDEOADS_SHOW_ERROR = "VideoAds_ShowError";
    public const string VIDEOADS_FINISH = "VideoAds_Finish";
    public const string VIDEOADS_CANCEL = "VideoAds_Cancel";
    public const string VIDEOADS_CLICK = "VideoAds_Click";
    public const string VIDEOADS_EXPIRED = "VideoAds_Expired";

    public const string VIDEOADS_REWARD_TYPE = "VideoAds_RewardType";

    public const string CB_CR_SONGLIST = "CR_SONG_LIST";
    public const string CB_CR_LEADERBOARD = "CR_LEADERBOARD";

    public const string UNITYADS = "unity";
    public const string OGURYADS = "ogury";
    public const string IRONSOURCE = "ironsrc";

    public const string PERMISSION_REQUEST = "PERMISSION_REQUEST";
    /// <summary>
    /// Android permission name for reading external storage, paired with PERMISSION_REQUEST above.
    /// </summary>
    public const string STORAGE_PERMISSION = "android.permission.READ_EXTERNAL_STORAGE";

    /// <summary>
    /// The constant's name and its stored value differ: LocalRankLevel holds "LocalRankCache".
    /// </summary>
    public const string LocalRankLevel = "LocalRankCache";
    /// <summary>
    /// Composite format string whose {0} takes a profile id through string.Format to build an
    /// avatar picture address.
    /// </summary>
    public const string Link_Graph_Avatar_FB = "https://graph.facebook.com/{0}/picture?type=large";

    #endregion PREF_KEYS

    #region CONST TRACKING GA TO FIREBASE
    private const bool isEncypt = false;
    /// <summary>
    /// IsEncypt always returns the const isEncypt, so it is false here.
    /// </summary>
    public static bool IsEncypt
    {
        get { return isEncypt;}
    }
    /// <summary>
    /// Each read goes through the GlobalKey singleton, which loads the GameKey prefab from
    /// Resources on first use and then returns its key field.
    /// </summary>
    public static string SecretKey
    {
        get 
        {
            return Evvezo.Utils.SingletonMono<GlobalKey>.Instance.GetGlobalKey();
        }
    }
    #endregion
    #region NOTIFICATION
    /// <summary>
    /// BUILD_LIVE is a compile-time const, so any branch on it is fixed when the code is built.
    /// </summary>
    public const bool BUILD_LIVE = false;
    public const string iconNotify                      = "notify_icon_small1";
    public const string iconNotifyAlpha                 = "notify_icon_small_alpha";
    public const string DEVICE_ID_PREF                  = "cache_id";


    /// <summary>
    /// Preference keys for stored config table versions, one each for song data, levels,
    /// localization, daily reward and IAP data.
    /// </summary>
    public const string PREF_CONFIG_SONGDATA_VERSION   = "pref_config_songdata_version";
    public const string PREF_CONFIG_LEVEL_VERSION      = "pref_config_level_version";
    public const string PREF_CONFIG_LOCALIZATION_VERSION = "pref_config_localization_version";
    public const string PREF_CONFIG_DAILY_REWARD_VERSION = "pref_config_daily_reward";
    public const string PREF_CONFIG_IAP_DATA_VERSION = "pref_config_iap_data";

    /// <summary>
    /// Base file names for locally saved config files, from the main game config to the option
    /// settings.
    /// </summary>
    public const string FILE_NAME_LOCAL_CONFIG_MAIN = "gameconfig";
    public const string FILE_NAME_LOCAL_CONFIG_SONGDATA = "configdata";
    public const string FILE_NAME_LOCAL_CONFIG_LEVEL = "configlevel";
    public const string FILE_NAME_LOCAL_CONFIG_LOCALIZATION = "configLocalization";
    public const string FILE_NAME_LOCAL_CONFIG_DAILYREWARD = "configdailyreward";
    public const string FILE_NAME_LOCAL_CONFIG_IAP_DATA = "configIapData";
    public const string FILE_NAME_LOCAL_CONFIG_OPTION = "configOption";

    public const string USER_DATA_ACHIVEMENT = "ArchivementService";
    public const string USER_DATA_DAILYQUEST = "DailyQuestService";
    public const string USER_DATA_PROFILE = "ProfileService";
    public const string USER_LOG_ACTION = "ActionService";
    public const string USER_INBOX_DATA  = "InboxService";
    public const string USER_INVITABLE_FRIENDS = "InvitableFriends";
    public const string USER_INVITABLE_FRIENDS_FB_AFTER_PAGING_TOKEN = "AfterPagingToken";
    public const string USER_INVITED_FRIENDS = "InvitedFriends";

    public const string LINK_FACEBOOK_APP = "https://fb.me/YOUR_FACEBOOK_APP_LINK_ID";
    public const string APP_ICON_URL = "https://cdn.example/topbillboard.png";
    #endregion

    #region AssetBundle
    /// <summary>
    /// Both prefixes end in an underscore, so a per-bundle suffix can follow them.
    /// </summary>
    public const string AB_CONTENT_CACHE = "AB_CONTENT_CACHE_";
    public const string AB_CONTENT_VERSION = "AB_CONTENT_VERSION_";
    #endregion AssetBundle


    #region OPTION CONFIG
    /// <summary>
    /// OPTION_LANGUAGE is read by LanguageItemCtrl with a default of 0 to mark the chosen language.
    /// </summary>
    public const string OPTION_SOUND     = "OPTION_SOUND";
    public const string OPTION_MUSIC     = "OPTION_MUSIC";
    public const string OPTION_LANGUAGE  = "OPTION_LANGUAGE";
    #endregion

    #region BIGQUERY TRACKING PREFER KEY
    /// <summary>
    /// Preference keys for analytics counters and totals such as ads, rewards, sessions, song
    /// starts and ends, and play time.
    /// </summary>
    public const string PREFER_BQ_FIRST_TIME_FIREBASE = "BQ_FirstTimeFirebase";
    public const string PREFER_BQ_INCREMENTAL_ADS = "BQ_NumberAds";
    public const string PREFER_BQ_INCREMENTAL_REWARDS = "BQ_NumberRewards";
    public const string PREFER_BQ_INCREMENTAL_IAPLTV = "BQ_NumberIAPLTV";
    public const string PREFER_BQ_INCREMENTAL_SESSION = "BQ_NumberSession";
    public const string PREFER_BQ_INCREMENTAL_SONG_START = "BQ_SongStart";
    public const string PREFER_BQ_INCREMENTAL_SONG_END = "BQ_SongEnd";
    public const string PREFER_BQ_INCREMENTAL_RUBY_RECEIVE = "BQ_RubyReceive";
    public const string PREFER_BQ_REFER_SOURCE = "BQ_ReferSource";
    public const string PREFER_BQ_REFER_CAMPAIGN = "BQ_ReferCampaign";
    public const string PREFER_BQ_TOTAL_TIME = "BQ_TotalTime";
    public const string PREFER_BQ_TIME_PLAY = "BQ_PlayingTime";
    #endregion

    #region FireBase TRACKING PREFER KEY

    /// <summary>
    /// Preference keys that mark first-time events: first start, first finished countdown and first
    /// result screen.
    /// </summary>
    public const string PREFER_FBQ_StartFirst = "FBQ_Start_First";
    public const string PREFER_FBQ_FinishCountDownFirst = "FBQ_FinishSongFirst";
    public const string PREFER_FBQ_ShowResultFirst = "FBQ_ShowResultFirst";
    #endregion
}
