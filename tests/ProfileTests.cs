using System;
using System.IO;
using UnityEngine;
using Xunit;

[Collection("Engine")]
public class ProfileTests
{
    readonly GameConfigs configs = new GameConfigs { PLAYER_MAX_LIFE = 2, PLAYER_REFILL_LIFE_SECOND = 100 };
    readonly PlayerDataService service = PlayerDataService.Instance;
    int lifeEvents, infinityEvents;

    public ProfileTests()
    {
        Engine.Reset();
        Engine.PersistentDataPath = Path.Combine(Path.GetTempPath(), "profile-" + Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(Engine.PersistentDataPath);
        configs.characterUnclock.Add(new ItemInfo { Id = 0, Name = "Runner", IsUnclock = true });
        configs.characterUnclock.Add(new ItemInfo { Id = 1, Name = "Cat", Star = 3 });
        configs.characterUnclock.Add(new ItemInfo { Id = 2, Name = "Fox", Star = 5 });
        configs.characterUnclock.Add(new ItemInfo { Id = 3, Name = "King", Price = "0.99" });
        new GameObject("MainGameManager").AddComponent<MainGameManager>().mainGameConfigs = configs;
        service.Init();
        service.OnLifeChange += () => lifeEvents++;
        service.OnInfinityLifeChange += () => infinityEvents++;
    }

    static long Now()
    {
        return (long)(DateTime.Now - TimeHelper.dt1970).TotalSeconds;
    }

    PlayerDataModel Data
    {
        get { return service.GetPlayerData(); }
    }

    [Fact]
    public void SpendingStopsAtZero()
    {
        Assert.Equal(2, Data.live);
        Assert.True(service.SpendOneLive());
        Assert.InRange(Data.lastAddLifeMillisecond, Now() - 5, Now());
        Data.lastAddLifeMillisecond = 7;
        Assert.True(service.SpendOneLive());
        Assert.Equal(7, Data.lastAddLifeMillisecond);
        Assert.False(service.SpendOneLive());
        Assert.Equal(0, Data.live);
        Assert.Equal(2, lifeEvents);
    }

    [Fact]
    public void UnlimitedLivesSpendNothing()
    {
        service.Active24HourFreeLife();
        Assert.Equal(1, infinityEvents);
        for (int i = 0; i < 5; i++)
        {
            Assert.True(service.SpendOneLive());
        }
        Assert.Equal(2, Data.live);
        Assert.Equal(0, lifeEvents);
    }

    [Fact]
    public void RefillAddsUpToTheMaximumOnly()
    {
        service.SpendOneLive();
        service.SpendOneLive();
        long clock = Data.lastAddLifeMillisecond;
        service.AddLiveByCountDown(1);
        Assert.Equal(1, Data.live);
        Assert.Equal(clock + 100, Data.lastAddLifeMillisecond);
        service.AddLiveByCountDown(3);
        Assert.Equal(2, Data.live);
        service.AddLiveByCountDown(0);
        service.AddLiveByCountDown(1);
        Assert.Equal(4, lifeEvents);
        service.Add50Lifes();
        Assert.Equal(52, Data.live);
        service.AddLiveByCountDown(1);
        Assert.Equal(52, Data.live);
        Assert.Equal(5, lifeEvents);
    }

    [Fact]
    public void ResultsCountGamesKeepBestStarsAndUnlockCharacters()
    {
        service.SetSong(1);
        service.AddResultGamePlay(new ResultGamePlayData { star = 2 }, true);
        service.AddResultGamePlay(new ResultGamePlayData { star = 1 }, true);
        Assert.Equal(2, Data.gameData.totalGamePlay);
        Assert.Equal(2, service.GetSongResult(1).star);
        Assert.False(Data.gameData.characterUnclock[1].IsUnclock);
        service.SetSong(2);
        service.AddResultGamePlay(new ResultGamePlayData { star = 3 }, true);
        Assert.True(Data.gameData.characterUnclock[1].IsUnclock);
        Assert.True(Data.gameData.characterUnclock[2].IsUnclock);
        Assert.False(Data.gameData.characterUnclock[3].IsUnclock);
        service.ActiveCharacter();
        Assert.True(Data.gameData.characterUnclock[3].IsBuy && Data.gameData.characterUnclock[3].IsUnclock);
        Assert.False(configs.characterUnclock[1].IsUnclock);
    }

    [Fact]
    public void SavedProfileReadsBackAfterNewInit()
    {
        service.SetSong(4);
        service.SpendOneLive();
        service.SetPremiumVersion(true);
        service.AddResultGamePlay(new ResultGamePlayData { star = 3 }, true);
        service.SetBestScore(4, 120);
        PlayerDataModel before = Data;
        service.Init();
        Assert.NotSame(before, Data);
        Assert.Equal(4, Data.settingPlayerData.song);
        Assert.Equal(1, Data.live);
        Assert.Equal(before.lastAddLifeMillisecond, Data.lastAddLifeMillisecond);
        Assert.True(Data.isPremiumGame);
        Assert.Equal(1, Data.gameData.totalGamePlay);
        Assert.Equal(120, service.GetSongResult(4).score);
        Assert.True(Data.gameData.characterUnclock[1].IsUnclock);
        Assert.Equal("King", Data.gameData.characterUnclock[3].Name);
    }
}
