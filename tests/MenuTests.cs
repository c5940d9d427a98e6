/*
 * Drives the menu scene end to end: each test launches with Start on a data folder, acts through
 * Click, Tap and Engine.Run, and checks the shown widgets, the Profile and PlayerPrefs. Calling
 * Start again on the same folder is a relaunch, so lives, language, toggles and gifts written
 * through PlayerDataService.Save or PlayerPrefs are checked after it. CharacterConfig rewrites the
 * character list in the config, and PlayAndFall plays the first song and lets the run fail. Only
 * the alphabet-list test builds its view by hand after Engine.Reset instead of loading a scene.
 */
using System;
using System.Linq;
using System.Text;
using System.Text.Json.Nodes;
using Evvezo.Utils;
using Spine.Unity;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static TestGame;
using Object = UnityEngine.Object;

/// <summary>
/// The menu's jobs through the example's menu scene and the player loop, each on a fresh data
/// folder that a relaunch keeps.
/// </summary>
[Collection("Engine")]
public class MenuTests
{
    /// <summary>
    /// xUnit makes a new instance for each test, so each test starts on its own folder, and every
    /// Start inside one test reuses it.
    /// </summary>
    readonly string data = NewFolder();

    /// <summary>Characters: Default, Cat (unlocked), Fox (3 stars, locked).</summary>
    string CharacterConfig()
    {
        // The whole characterUnclock array is replaced: Fox has no IsUnclock flag but a Star of 3,
        // and only Default has IsBuy.
        return Config(data, c => c["characterUnclock"] = JsonNode.Parse("[" +
            "{\"Id\":0,\"IsUnclock\":true,\"Name\":\"Default\",\"NameSkin\":\"default\",\"Price\":\"\",\"IsBuy\":true}," +
            "{\"Id\":1,\"IsUnclock\":true,\"Name\":\"Cat\",\"NameSkin\":\"cat\",\"Price\":\"\"}," +
            "{\"Id\":2,\"Star\":3,\"Name\":\"Fox\",\"NameSkin\":\"fox\",\"Price\":\"\"}]"));
    }

    /// <summary>Plays the first song: taps the first taps points on their notes, then falls.</summary>
    static void PlayAndFall(int taps)
    {
        PlayFirstSong();
        Click("StartGame");
        // Points 1 to taps are tapped on their notes; with taps 0 nothing is tapped, and the 3
        // seconds that follow leave the run to fall.
        Tap(1, taps);
        Engine.Run(3f);
    }

    [Fact]
    public void LivesRefillWhileClosedAndOverTime()
    {
        Start(data);
        Profile.live = 7;
        // Three 180-second refill periods plus 10 seconds have passed, so the relaunch adds three
        // lives: 7 + 3 = 10, which is full and hides the countdown.
        Profile.lastAddLifeMillisecond = Now() - 3 * 180 - 10;
        PlayerDataService.Instance.Save();
        Start(data);
        Assert.Equal("10", TextOf("lbLife"));
        Assert.Null(Shown("lifeCountDownObj"));

        Profile.live = 8;
        Profile.lastAddLifeMillisecond = Now() - 30;
        PlayerDataService.Instance.Save();
        Start(data);
        Assert.Equal("8", TextOf("lbLife"));
        // 30 of 180 seconds have passed, so about 150 are left; the range allows for the time the
        // launch takes.
        int left = HUDSceneCtrl.Instance.TimeCountDown;
        Assert.InRange(left, 140, 150);
        // The fill shows the part of the period already gone: with 150 left it is 1 - 150/180,
        // about 0.167.
        Assert.Equal(1 - left / 180f, HUDSceneCtrl.Instance.lifeCountDownFill.fillAmount, 3);
        // One second short of the refill the count is still 8; two more seconds pass the moment it
        // ticks to 9.
        Engine.Run(left - 1);
        Assert.Equal("8", TextOf("lbLife"));
        Engine.Run(2f);
        Assert.Equal("9", TextOf("lbLife"));
        // The next life takes a whole refill period: one countdown runs.
        Engine.Run(170f);
        Assert.Equal("9", TextOf("lbLife"));
        // 170 + 12 = 182 seconds is past the 180 of a whole period, so the tenth life arrives.
        Engine.Run(12f);
        Assert.Equal("10", TextOf("lbLife"));
        Assert.Null(Shown("lifeCountDownObj"));
    }

    [Fact]
    public void UnlimitedLivesShowTheHeartAndSpendNone()
    {
        Start(data);
        Assert.NotNull(Shown("normalHeartObj"));
        // Activated 23 hours ago leaves one hour of the 24, which shows as 00:59:5x after the
        // relaunch takes a few seconds.
        Profile.last24HourFreeLifeActive = Now() - 23 * 3600;
        PlayerDataService.Instance.Save();
        Start(data);
        Assert.Null(Shown("normalHeartObj"));
        Assert.Matches("^00:59:5[0-9]$", TextOf("lbHeartDuration"));
        PlayFirstSong();
        Assert.NotNull(Object.FindObjectOfType<GameManager>());
        // The song loaded and the count stayed at 10, so no life was spent while the heart is
        // active.
        Assert.Equal(10, Profile.live);
    }

    [Fact]
    public void LanguageAndTogglesAreSavedAndApplied()
    {
        Start(data);
        Click("settingBtn");
        Assert.Equal("English", Shown("language_1").GetComponent<LanguageItemCtrl>().languageName.text);
        Click("language_2");
        Assert.False(Shown("language_1").GetComponent<LanguageItemCtrl>().pressIcon.activeSelf);
        Assert.True(Shown("language_2").GetComponent<LanguageItemCtrl>().pressIcon.activeSelf);
        // Entry 205 now comes back in French, which shows that language_2 was applied at once.
        Assert.Equal("Plus de vies.", SingletonMono<CyraraLocalization>.Instance.GetString(205));
        Click("soundToggle");
        Click("musicToggle");
        // The music toggle sets the music source's volume to 0 right away.
        Assert.Equal(0f, SoundPalette.Instance.bgmSource.volume);
        Click("OnBackClicked");

        Start(data);
        Assert.Equal("Plus de vies.", SingletonMono<CyraraLocalization>.Instance.GetString(205));
        Assert.Equal(0f, SoundPalette.Instance.bgmSource.volume);
        Click("settingBtn");
        Assert.Equal(0f, SoundPalette.Instance.soundSource.volume);
        // The click on the settings button still plays its sound, only at volume 0.
        Assert.True(SoundPalette.Instance.soundSource.isPlaying);
        Assert.Equal(new[] { "Off", "Off" }, new[] { "soundToggle", "musicToggle" }.Select(t => Shown(t).GetComponent<ToggleCustom>().lbToggle.text));
        Assert.True(Shown("language_2").GetComponent<LanguageItemCtrl>().pressIcon.activeSelf);
        // Turning sound back on stores 1, while the music option stays at 0.
        Click("soundToggle");
        Assert.Equal(1, PlayerPrefs.GetInt(GameConst.OPTION_SOUND));
        Assert.Equal(0, PlayerPrefs.GetInt(GameConst.OPTION_MUSIC));
    }

    [Fact]
    public void MusicPlaysAgainWhenTheSongListReturnsDuringItsFadeOut()
    {
        Start(data);
        Profile.isGiftSong = true;
        PlayAndFall(0);
        // With no life left, the gift song cannot be played again, which leads to the fade-out
        // this test relies on.
        Profile.live = 0;
        Click("BackToMainMenu");
        Engine.Run(3f);
        // No life for the gift song: the music fades out, and the list, opened again meanwhile, plays it.
        Click("PlaySong");
        Click("settingBtn");
        Click("OnBackClicked");
        Engine.Run(1f);
        Assert.True(SoundPalette.Instance.bgmSource.isPlaying);
        // After it plays again, the music is back at its usual volume of 0.6 and not stuck where
        // the fade left it.
        Assert.Equal(0.6f, SoundPalette.Instance.bgmSource.volume, 4);
    }

    [Fact]
    public void LeaderBoardAndStatisticShowThePlayedRun()
    {
        Start(data);
        // Two tapped points at 5 each make the score of 10, with no star reached.
        PlayAndFall(2);
        Click("btnLeaderBoard");
        var board = Object.FindObjectOfType<LeaderBoardUICtrl>();
        Assert.Equal(new[] { "Warm Up", "0", "10" }, new[] { board.lbSongName.text, board.lbBestStar.text, board.lbBestScore.text });
        Click("BackToMainMenu");
        Engine.Run(3f);
        // Opened from the menu row, the board shows the same saved best; Night Run, never played,
        // has a best score of 0.
        Click("leaderboard_0");
        board = Object.FindObjectOfType<LeaderBoardUICtrl>();
        Assert.Equal(new[] { "Warm Up", "0", "10" }, new[] { board.lbSongName.text, board.lbBestStar.text, board.lbBestScore.text });
        Click("leaderboard_1");
        Assert.Equal(new[] { "Night Run", "0" }, new[] { board.lbSongName.text, board.lbBestScore.text });
        Click("OnCloseClicked");
        Click("settingBtn");
        Click("statisticBtn");
        // Only one run was played in this folder, so the statistic reads 1.
        Assert.Equal("1", TextOf("lbGamePlay"));
    }

    [Fact]
    public void BuyDiamondLayerHidesOrOpensTheShop()
    {
        Start(data);
        Click("ShowBuyDiamondLayer");
        Engine.Run(1f);
        var layer = Object.FindObjectOfType<BuyDiamondLayerCtrl>();
        // After a second the opening animation has scaled the content to full height.
        Assert.Equal(1f, layer.content.localScale.y);
        Click("Hide");
        Engine.Run(1f);
        Assert.False(layer.gameObject.activeSelf);
        Click("ShowBuyDiamondLayer");
        // Get More closes the layer and opens the shop, which hides the settings button and the
        // song list until btnBack brings them back.
        Click("OnGetMore");
        Engine.Run(1f);
        Assert.False(layer.gameObject.activeSelf);
        Assert.NotNull(Shown("OnBuyPremiumClicked"));
        Assert.Null(Shown("settingBtn"));
        Assert.Null(Shown("item_0"));
        Click("btnBack");
        Assert.NotNull(Shown("settingBtn"));
        Assert.NotNull(Shown("item_0"));
    }

    [Fact]
    public void UnlockedCharacterIsChosenAndWornOnTheResultScreen()
    {
        Start(data, CharacterConfig());
        Click("OnShowCharacterLayer");
        // Clicking the locked Fox does not select it, so Cat, clicked next, becomes the selected
        // one.
        Assert.Equal("Fox - 3 stars (locked)", TextOf("character_2"));
        Click("character_2");
        Click("character_1");
        Assert.Equal(new[] { "Default - 0 stars", "Cat - 0 stars (selected)" }, new[] { TextOf("character_0"), TextOf("character_1") });
        // Escape closes the character layer without a button click.
        Program.Command("key escape");
        Assert.Null(Shown("characterLayerCtrl"));
        // Ui.Field reads the ResultCtrl's playAnimation field, whose skeleton should now wear the
        // chosen "cat" skin.
        Assert.Equal("cat", Ui.Field<SkeletonAnimation>(PlayFirstSong(), "playAnimation").skeleton.Skin);
    }

    [Fact]
    public void PermissionIsAskedOnce()
    {
        Start(data);
        Assert.NotNull(Shown("permissionAndroidLayerCtrl"));
        Click("OnDenyClicked");
        Assert.Null(Shown("permissionAndroidLayerCtrl"));
        Start(data);
        Assert.Null(Shown("permissionAndroidLayerCtrl"));
        // The denial and the relaunch leave 2 stored under this key, and the layer is not shown
        // again.
        Assert.Equal(2, PlayerPrefs.GetInt(GameConst.PERMISSION_REQUEST));
    }

    [Fact]
    public void GiftCharacterEquipsAndGiftSongPlays()
    {
        Start(data, CharacterConfig());
        Profile.isGiftSong = true;
        Profile.IDSongGift = 1;
        Profile.isGiftCharacter = true;
        Profile.IDCharacterGift = 2;
        // The gift flags are saved before the run so that the return to the menu finds them.
        PlayerDataService.Instance.Save();
        PlayAndFall(0);
        Click("BackToMainMenu");
        Engine.Run(3f);
        // The gift screen shows song 1, Night Run, and Fox's unlock rule of 3 stars.
        Assert.Equal("Night Run", TextOf("songNameTMP"));
        Assert.Equal("Get 3 stars to unlock", Shown("starUnclockTMP").GetComponent<TMPro.TextMeshProUGUI>().text);
        Click("Equip");
        // Equip selects Fox, id 2, even though its stars are not reached.
        Assert.Equal(2, Profile.IDCharacterSelect);
        Assert.Null(Shown("giftCharacterCtrl"));
        Click("PlaySong");
        Engine.Run(4f);
        // The gift song is played as song 1, and the loaded result screen names it.
        Assert.Equal(1, Profile.settingPlayerData.song);
        Assert.Equal("Night Run", Object.FindObjectOfType<ResultCtrl>().lbSong.text);
    }

    [Fact]
    public void ScrolledSongListReusesRowsForTheRightSongs()
    {
        var songs = new StringBuilder("id\tsongName\tsinger\tisLocal\turlSongData\turlNoteData\tisCameraRotate\troadID\tbgID\n");
        for (int i = 0; i < 25; i++)
        {
            // 25 rows point at the bundled song0 files, enough that the list must reuse its rows.
            songs.Append(i + "\tSong " + i + "\tTester\ttrue\tSongs/song0.wav\tSongs/song0.mid\tfalse\t0\t0\n");
        }
        Start(data, NewerSongConfig(data, songs.ToString()));
        var list = Object.FindObjectOfType<InfinityScrollView>();
        // The fling sets a vertical velocity and runs 5 seconds so that inertia can die out. Then
        // top is the first row index in view, from the content offset divided by the row size.
        Action<float> fling = speed =>
        {
            list.scrollRect.velocity = new Vector2(0, speed);
            Engine.Run(5f);
            int top = (int)(list.content.anchoredPosition.y / list.itemSize);
            var rows = Object.FindObjectsOfType<SongItemCtrl>();
            // Only 10 row objects exist for 25 songs, so each reused row must carry its new index,
            // name and label.
            Assert.Equal(10, rows.Length);
            Assert.All(rows, r => Assert.Equal(("item_" + r.Index, "Song " + r.Index), (r.name, r.lbSongName.text)));
            // Rows are 100 high and centered, so row 3 sits at -350.
            Assert.All(rows, r => Assert.Equal(-100 * r.Index - 50, r.transform.localPosition.y));
            // The rows cover the 8 indices from the top one in view.
            Assert.Subset(rows.Select(r => r.name).ToHashSet(), Enumerable.Range(top, 8).Select(i => "item_" + i).ToHashSet());
        };
        fling(3000f);
        // Velocity decays by 0.135 per second, so the total distance is about 3000 / ln(1/0.135) =
        // 3000 / 2.0, roughly 1500, which lies inside the range.
        Assert.InRange(list.content.anchoredPosition.y, 1200, 1700);
        fling(-2000f);
        // A -2000 fling moves back about 1000, to near 500; the row two below the top in view is
        // then clicked.
        int shown = (int)(list.content.anchoredPosition.y / 100) + 2;
        Click("item_" + shown);
        Assert.Equal(shown, Profile.settingPlayerData.song);
    }

    [Fact]
    public void AlphabetListGroupsNamesAndItsSliderJumpsToALetter()
    {
        Engine.Reset();
        var view = Ui.Rect("alphabetList", null, 600, 400, false);
        var scroll = view.gameObject.AddComponent<ScrollRect>();
        scroll.viewport = Ui.Rect("viewport", view, 600, 400);
        scroll.content = Ui.Rect("content", scroll.viewport, 600, 0);
        var list = view.gameObject.AddComponent<InfinityScrollViewAlphabet>();
        list.content = scroll.content;
        list.itemSize = 100;
        list.itemGenerate = 6;
        list.prefab = Ui.Asset(Ui.Add<InfinityBaseDragItem>("row", null).gameObject);
        list.characterObjectPrefab = Ui.Text("letter", view).transform;
        list.alphabetSlider = Ui.Add<Slider>("slider", view);
        // Letters A to Z map to the slider values 0 to 25, and 26 stands for the very end of the
        // list.
        list.alphabetSlider.maxValue = 26;
        view.gameObject.SetActive(true);

        string[] names = { "apple", "Avocado", "Banana", "Cherry", "Cranberry", "Grape", "Kiwi", "Lemon", "Lime", "Mango", "Peach", "Plum", "7 Up" };
        // Each number is the row where a letter's group starts, ignoring case, so apple and
        // Avocado share A at 0; "7 Up" starts the "#" group at 12.
        Assert.Equal(new[] { 0, 2, 3, 5, 6, 7, 9, 10, 12 }, list.SetUpAlphabetPosition(names));
        list.Setup(names.Length);
        Engine.Frame(1f / 60f);
        // Each header sits above its group's first row, below the rows and headers before it.
        Assert.Equal(new[] { "A", "B", "C", "G", "K", "L", "M", "P", "#" }, list.list_skip_Object.Select(h => h.GetComponent<Text>().text));
        // Header [5] is L, whose group starts at row 7: 7 rows of 100 and 5 headers of 20 lie
        // above it.
        Assert.Equal(-(7 * 100 + 5 * 20), list.list_skip_Object[5].transform.localPosition.y);
        // Banana, row 2, is centered 50 below its top, under 2 rows and the A and B headers: -290.
        Assert.Equal(-(2 * 100 + 50 + 2 * 20), Shown("item_2").transform.localPosition.y);

        list.alphabetSlider.value = 'L' - 'A';
        Engine.Frame(1f / 60f);
        // The value 11 is L, so the content scrolls to L's header: 700 + 5 × 20 = 800.
        Assert.Equal(800f, list.content.localPosition.y);
        Assert.Equal(-(7 * 100 + 50 + 6 * 20), Shown("item_7").transform.localPosition.y);
        list.alphabetSlider.value = 'J' - 'A';
        // No name starts with J, so the content stops at header [3], G, the last group before it.
        Assert.Equal(-list.list_skip_Object[3].transform.localPosition.y, list.content.localPosition.y);
        list.alphabetSlider.value = 26;
        // The end shows the bottom of 13 rows and 9 headers, 1480 high, less the 400 view: 1080.
        Assert.Equal(13 * 100 + 9 * 20 - 400, list.content.localPosition.y);
    }

    [Fact]
    public void SoundPalettePlaysByNameAndCategoryOnFreeChannels()
    {
        Start(data);
        SoundPalette palette = SoundPalette.Instance;
        // The menu music starts at 0.6 volume on its own source.
        Assert.Equal(0.6f, palette.bgmSource.volume, 4);
        Assert.True(palette.bgmSource.isPlaying);
        Click("settingBtn");
        Assert.Equal("CLICK", palette.soundSource.clip.name);
        Assert.True(palette.soundSource.isPlaying);

        Assert.Equal("GACHA", palette.PlaySound("GACHA").clip.name);
        // A category path picks one clip from soundEffect; an empty category and an unknown name
        // both return null.
        Assert.Contains(palette.PlaySound("Effects/Random").clip, palette.soundEffect);
        Assert.Null(palette.PlaySound("Effects/None"));
        Assert.Null(palette.PlaySound("Missing"));
        for (int i = 0; i < 3; i++)
        {
            Assert.True(palette.PlaySound("EXPLOSION", 0.5f).isPlaying);
        }
        // With the EXPLOSION sounds still playing, CLICK gets no channel and null comes back; 1.1
        // seconds later one is free again, and the volume passed in is used.
        Assert.Null(palette.PlaySound("CLICK"));
        Engine.Run(1.1f);
        Assert.Equal(0.5f, palette.PlaySound("CLICK", 0.5f).volume);
    }
}
