/*
 * Checks PlayerDataService's lives, unlimited lives, song results and character unlocks against a
 * config with two lives, a 100-second refill and four characters. Each test gets a fresh engine
 * and data folder, puts the config on a new MainGameManager before service.Init, and counts the
 * service's life and unlimited-life events from then on.
 */
using UnityEngine;
using Xunit;
using static TestGame;

/// <summary>
/// Tests in one xUnit collection run one after another, which matters because the engine and the
/// service instance are shared by the whole process.
/// </summary>
[Collection("Engine")]
public class ProfileTests
{
    readonly GameConfigs configs = new GameConfigs { PLAYER_MAX_LIFE = 2, PLAYER_REFILL_LIFE_SECOND = 100 };
    readonly PlayerDataService service = PlayerDataService.Instance;
    int lifeEvents, infinityEvents;

    public ProfileTests()
    {
        Engine.Reset();
        Engine.PersistentDataPath = NewFolder();
        configs.characterUnclock.Add(new ItemInfo { Id = 0, Name = "Runner", IsUnclock = true });
        configs.characterUnclock.Add(new ItemInfo { Id = 1, Name = "Cat", Star = 3 });
        configs.characterUnclock.Add(new ItemInfo { Id = 2, Name = "Fox", Star = 5 });
        configs.characterUnclock.Add(new ItemInfo { Id = 3, Name = "King", Price = "0.99" });
        new GameObject("MainGameManager").AddComponent<MainGameManager>().mainGameConfigs = configs;
        service.Init();
        service.OnLifeChange += () => lifeEvents++;
        service.OnInfinityLifeChange += () => infinityEvents++;
    }

    [Fact]
    public void SpendingStopsAtZero()
    {
        Assert.Equal(2, Profile.live);
        Assert.True(service.SpendOneLive());
        // Spending from full starts the refill clock, which is compared with Now(), in whole
        // seconds since 1970.
        Assert.InRange(Profile.lastAddLifeMillisecond, Now() - 5, Now());
        Profile.lastAddLifeMillisecond = 7;
        Assert.True(service.SpendOneLive());
        // A spend below full leaves the clock where it was, here the 7 set above.
        Assert.Equal(7, Profile.lastAddLifeMillisecond);
        Assert.False(service.SpendOneLive());
        Assert.Equal(0, Profile.live);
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
        // Unlimited lives let every spend succeed without lowering the count or raising
        // OnLifeChange.
        Assert.Equal(2, Profile.live);
        Assert.Equal(0, lifeEvents);
    }

    [Fact]
    public void RefillAddsUpToTheMaximumOnly()
    {
        service.SpendOneLive();
        service.SpendOneLive();
        long clock = Profile.lastAddLifeMillisecond;
        service.AddLiveByCountDown(1);
        Assert.Equal(1, Profile.live);
        // One period gives one life back, and the clock moves on by PLAYER_REFILL_LIFE_SECOND
        // (100) rather than to now.
        Assert.Equal(clock + 100, Profile.lastAddLifeMillisecond);
        service.AddLiveByCountDown(3);
        // Three periods at one life give only one more, capped at PLAYER_MAX_LIFE.
        Assert.Equal(2, Profile.live);
        service.AddLiveByCountDown(0);
        service.AddLiveByCountDown(1);
        // Two spends and two refills make 4 events; the refills at full, of 0 and 1, raise none.
        Assert.Equal(4, lifeEvents);
        service.Add50Lifes();
        Assert.Equal(52, Profile.live);
        service.AddLiveByCountDown(1);
        // Add50Lifes goes past the maximum (2 + 50), and a refill then neither trims it nor raises
        // an event: the fifth event is Add50Lifes's own.
        Assert.Equal(52, Profile.live);
        Assert.Equal(5, lifeEvents);
    }

    [Fact]
    public void ResultsCountGamesKeepBestStarsAndUnlockCharacters()
    {
        service.SetSong(1);
        service.AddResultGamePlay(new ResultGamePlayData { star = 2 }, true);
        service.AddResultGamePlay(new ResultGamePlayData { star = 1 }, true);
        Assert.Equal(2, Profile.gameData.totalGamePlay);
        Assert.Equal(2, service.GetSongResult(1).star);
        Assert.False(Profile.gameData.characterUnclock[1].IsUnclock);
        service.SetSong(2);
        service.AddResultGamePlay(new ResultGamePlayData { star = 3 }, true);
        // Unlocks follow the sum of each song's best stars. Song 1 counts 2, not 2 + 1, so Cat
        // (Star 3) stays locked until song 2's 3 stars make 5, which also reaches Fox (Star 5).
        Assert.True(Profile.gameData.characterUnclock[1].IsUnclock);
        Assert.True(Profile.gameData.characterUnclock[2].IsUnclock);
        Assert.False(Profile.gameData.characterUnclock[3].IsUnclock);
        // King has a Price and no Star, so the stars leave it locked; ActiveCharacter marks it
        // bought and unlocked.
        service.ActiveCharacter();
        Assert.True(Profile.gameData.characterUnclock[3].IsBuy && Profile.gameData.characterUnclock[3].IsUnclock);
        // Unlocking changes the profile's items, not the config's list.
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
        PlayerDataModel before = Profile;
        // A second Init reads the saved profile into a new object, and song 4's 3 stars have
        // unlocked Cat.
        service.Init();
        Assert.NotSame(before, Profile);
        Assert.Equal(4, Profile.settingPlayerData.song);
        Assert.Equal(1, Profile.live);
        Assert.Equal(before.lastAddLifeMillisecond, Profile.lastAddLifeMillisecond);
        Assert.True(Profile.isPremiumGame);
        Assert.Equal(1, Profile.gameData.totalGamePlay);
        Assert.Equal(120, service.GetSongResult(4).score);
        Assert.True(Profile.gameData.characterUnclock[1].IsUnclock);
        Assert.Equal("King", Profile.gameData.characterUnclock[3].Name);
    }
}
