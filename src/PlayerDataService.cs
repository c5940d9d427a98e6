using System;
using System.Collections.Generic;
using Evvezo.Utils;

/// <summary>
/// Keeps the player's profile: lives and their refill clock, unlimited lives, songs, results and
/// purchases. Every change is saved at once.
/// </summary>
public class PlayerDataService : Singleton<PlayerDataService>
{
    public event Action OnLifeChange, OnInfinityLifeChange;

    PlayerDataModel model;

    PlayerDataModel Model
    {
        get
        {
            if (model == null)
            {
                Init();
            }
            return model;
        }
    }

    static GameConfigs Configs
    {
        get { return SingletonMono<MainGameManager>.Instance.mainGameConfigs; }
    }

    static long Now()
    {
        return (long)(DateTime.Now - TimeHelper.dt1970).TotalSeconds;
    }

    /// <summary>
    /// Reads the saved profile, or starts one with full lives and the configured characters.
    /// </summary>
    public void Init()
    {
        model = GenericSaveLoad.LoadObjectFromFile<PlayerDataModel>(GameConst.USER_DATA_PROFILE);
        if (model.gameData != null)
        {
            return;
        }
        model.settingPlayerData = new SettingPlayerData();
        model.gameData = new GameData();
        model.live = Configs.PLAYER_MAX_LIFE;
        foreach (ItemInfo c in Configs.characterUnclock)
        {
            model.gameData.characterUnclock.Add(new ItemInfo { Id = c.Id, Type = c.Type, IsUnclock = c.IsUnclock, Name = c.Name, NameSkin = c.NameSkin, Price = c.Price, Star = c.Star, IsBuy = c.IsBuy });
        }
        Save();
    }

    public PlayerDataModel GetPlayerData()
    {
        return Model;
    }

    public void Save()
    {
        GenericSaveLoad.SaveObjectToFile(Model, GameConst.USER_DATA_PROFILE);
    }

    public void SetSong(int id)
    {
        Model.settingPlayerData.song = id;
        Save();
    }

    /// <summary>
    /// False when no life is left. Unlimited lives spend nothing; leaving the maximum starts the
    /// refill clock.
    /// </summary>
    public bool SpendOneLive()
    {
        if (Now() - Model.last24HourFreeLifeActive <= 86400)
        {
            return true;
        }
        if (Model.live <= 0)
        {
            return false;
        }
        model.live--;
        if (model.live == Configs.PLAYER_MAX_LIFE - 1)
        {
            model.lastAddLifeMillisecond = Now();
        }
        Save();
        if (OnLifeChange != null) OnLifeChange();
        return true;
    }

    /// <summary>
    /// Refill: adds up to the maximum and moves the clock on by lifeAdd periods. Nothing changes,
    /// and no event is raised, at or above the maximum.
    /// </summary>
    public void AddLiveByCountDown(int lifeAdd)
    {
        if (lifeAdd <= 0 || Model.live >= Configs.PLAYER_MAX_LIFE)
        {
            return;
        }
        model.live = Math.Min(Configs.PLAYER_MAX_LIFE, model.live + lifeAdd);
        model.lastAddLifeMillisecond += (long)lifeAdd * Configs.PLAYER_REFILL_LIFE_SECOND;
        Save();
        if (OnLifeChange != null) OnLifeChange();
    }

    public void Add50Lifes()
    {
        Model.live += 50;
        Save();
        if (OnLifeChange != null) OnLifeChange();
    }

    public void Active24HourFreeLife()
    {
        Model.last24HourFreeLifeActive = Now();
        Save();
        if (OnInfinityLifeChange != null) OnInfinityLifeChange();
    }

    public void SetPremiumVersion(bool isPremium)
    {
        Model.isPremiumGame = isPremium;
        Save();
    }

    /// <summary>
    /// The characters sold for money (those with a Price) become bought and unlocked.
    /// </summary>
    public void ActiveCharacter()
    {
        foreach (ItemInfo c in Model.gameData.characterUnclock)
        {
            if (!string.IsNullOrEmpty(c.Price))
            {
                c.IsBuy = true;
                c.IsUnclock = true;
            }
        }
        Save();
    }

    /// <summary>
    /// Counts the game, keeps the current song's best stars and unlocks every star character
    /// (no Price) whose Star the songs' best stars add up to.
    /// </summary>
    public void AddResultGamePlay(ResultGamePlayData data, bool isSave)
    {
        Model.gameData.totalGamePlay++;
        SongResultData result = GetOrAddSongResult(model.settingPlayerData.song);
        result.star = Math.Max(result.star, data.star);
        int totalStar = 0;
        foreach (SongResultData song in model.songList)
        {
            totalStar += song.star;
        }
        foreach (ItemInfo c in model.gameData.characterUnclock)
        {
            if (string.IsNullOrEmpty(c.Price) && c.Star <= totalStar)
            {
                c.IsUnclock = true;
            }
        }
        if (isSave)
        {
            Save();
        }
    }

    /// <summary>
    /// The song's best result, or null when it was never played.
    /// </summary>
    public SongResultData GetSongResult(int songId)
    {
        return Model.songList.Find(s => s.id == songId);
    }

    public void SetBestScore(int songId, int score)
    {
        SongResultData result = GetOrAddSongResult(songId);
        result.score = Math.Max(result.score, score);
        Save();
    }

    SongResultData GetOrAddSongResult(int songId)
    {
        SongResultData result = GetSongResult(songId);
        if (result == null)
        {
            result = new SongResultData { id = songId };
            model.songList.Add(result);
        }
        return result;
    }
}
