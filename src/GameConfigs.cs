/*
 * Game-wide tunable settings with built-in defaults: config table links with versions, player
 * pacing, ad timing, tracking keys, screen sizes, ignored language names and leaderboard
 * endpoints. It also holds the ItemInfo record used for character unlock entries.
 */
using System.Collections.Generic;
public class GameConfigs
{
    public int version = 1;
    public int storeDataVersion = 0;

    public bool ENABLE_LOG_ANALYTICS;

    public int TotalScoreGame;

    public string StoreOfficalLink = "http://studio.example";

    /// <summary>
    /// Each config table has a link, empty by default, paired with a version number that starts at
    /// 1.
    /// </summary>
    public string ConfigSongData_Link = string.Empty;
    public int ConfigSongData_Version = 1;

    public string ConfigUserLevel_Link = string.Empty;
    public int ConfigUserLevel_Version = 1;

    public string ConfigDailyReward_Link = string.Empty;
    public int ConfigDailyReward_Version = 1;

    public string ConfigLocalization_Link = string.Empty;
    public int ConfigLocalization_Version = 1;

    public string ConfigIAPData_Link = string.Empty;
    public int ConfigIAPData_Version = 1;

    public int BASE_PLAYER_SPEED = 4;// 4 node per second
    public int PLAYER_MAX_LIFE = 10;
    /// <summary>
    /// The refill and continue values are in seconds, so 180 here is three minutes.
    /// </summary>
    public int PLAYER_REFILL_LIFE_SECOND = 180;
    public int PLAYER_CONTINUE_COUNTDOWN_SECOND = 10;

    public int DIAMOND_VIDEO_REWARD = 50;

    public bool APPFLYER_ENABLE = true;
    public string APPFLYER_ANDROID_DEV_KEY = "YOUR_APPSFLYER_DEV_KEY";
    public string APPFLYER_IOS_DEV_KEY = string.Empty;

    public bool ENABLE_DIE_ADS_INTERVAL = true;
    public int INTERVAL_ADS_TIME = 120;
    public int DIE_INTERVAL_ADS_COUNT = 3;

    public string TS_ACC_NAME = "YOUR_TS_ACCOUNT_NAME";
    public string TS_SECRET_SDK = "YOUR_TS_SECRET_SDK";
    public string TS_IDFA_IOS = string.Empty;

    /// <summary>
    /// Both the HD and SD sizes are portrait (taller than wide) and keep about the same 9:16 shape:
    /// 640/1136 and 480/854 are both close to 0.5625.
    /// </summary>
    public int HD_WIDTH = 640;
    public int HD_HEIGHT = 1136;
    public int SD_WIDTH = 480;
    public int SD_HEIGHT = 854;

    public int NodeScore = 5;

    public List<ItemInfo> characterUnclock = new List<ItemInfo>();

    public List<string> IGNORE_LANGUAGE_LIST = new List<string>()
    {
        "Vietnamese",
        "Japanese",
        "Korean",
        "ChineseSimplified",
        "ChineseTraditional"
    };

    public string LoginLeaderBoardUrl = "https://leaderboard.example/login";
    public string GetFriendInfoUrl = "https://leaderboard.example/getFrinedInfo";
    public string UpdateUserDataUrl = "https://leaderboard.example/updateUserData";
    public string GetEachSongRankingUrl = "https://leaderboard.example/getEachSongRanking";
}
/// <summary>
/// Plain record for one unlockable character entry; Price is kept as text rather than as a number.
/// </summary>
public class ItemInfo
{
    public int Id;
    public int Type;
    public bool IsUnclock;
    public string Name;
    public string NameSkin;
    public string Price;
    public int Star;
    public bool IsBuy;
}
