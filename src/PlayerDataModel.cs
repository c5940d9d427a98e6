using System.Collections.Generic;

/// <summary>
/// The saved profile. Times are seconds since 1970. A new model has no gameData until
/// PlayerDataService starts the profile.
/// </summary>
public class PlayerDataModel
{
    public SettingPlayerData settingPlayerData;
    public GameData gameData;
    public List<SongResultData> songList = new List<SongResultData>();
    public int live;
    public long lastAddLifeMillisecond;
    public long last24HourFreeLifeActive;
    public bool isPremiumGame;
    public bool isGiftSong;
    public int IDSongGift;
    public bool isGiftCharacter;
    public int IDCharacterGift;
    public int IDCharacterSelect;
}
