/*
 * Checks start-up as TestGame.Start runs it: the song list on success, and the retry button and
 * its message when a download fails. It also covers how a newer song table named by the main
 * config is fetched, saved and then used offline. SongRows reads the list as item name and label,
 * in name order, so expected lists compare as plain arrays.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;
using static TestGame;

/// <summary>
/// Start-up through the example's menu scene and the player loop, on a fresh data folder each.
/// </summary>
[Collection("Engine")]
public class StartupTests
{
    static readonly string[] BundledSongs = { "item_0=Warm Up", "item_1=Night Run", "item_2=Sky Steps" };

    static string[] SongRows()
    {
        return Object.FindObjectsOfType<SongItemCtrl>().OrderBy(r => r.name).Select(r => r.name + "=" + r.lbSongName.text).ToArray();
    }

    [Fact]
    public void OnlineStartUpOpensTheSongList()
    {
        Start(NewFolder());
        Assert.Equal(BundledSongs, SongRows());
        Assert.True(HUDSceneCtrl.Instance.gameObject.activeInHierarchy);
        // A successful start leaves both configs saved where FileUtilities finds them.
        Assert.True(FileUtilities.IsFileExist("gameconfig"));
        Assert.True(FileUtilities.IsFileExist("configdata"));
    }

    [Fact]
    public void FailedStepShowsRetryAndRetryGoesOn()
    {
        string data = NewFolder();
        Start(data, Url(Path.Combine(data, "missing.json")));
        Assert.NotNull(Shown("btnRetry"));
        Assert.Equal("Download failed.", TextOf("progressBarMessage"));
        Assert.Empty(SongRows());
        // Pointing mainGameConfigUrl at the reachable default before the click lets the second
        // attempt reach the list.
        MainGameManager.Instance.mainGameConfigUrl = Program.DefaultConfigUrl();
        Click("btnRetry");
        Engine.Run(4f);
        Assert.Null(Shown("btnRetry"));
        Assert.Equal(BundledSongs, SongRows());
    }

    static string SongsWithExtra()
    {
        // The appended row's first field, 3, becomes item_3, and its second field becomes the
        // label.
        return BundledSongsAnd("3\tExtra Song\tTester\ttrue\tSongs/song0.wav\tSongs/song0.mid\tfalse\t0\t0\n");
    }

    /// <summary>Starts online with a newer main config whose song table is not there: step 4 fails.</summary>
    static string StartWithSongTableMissing(string data)
    {
        string url = NewerSongConfig(data, SongsWithExtra());
        // The newer main config still names songs.txt, so removing the file makes the song table
        // step fail.
        File.Delete(Path.Combine(data, "songs.txt"));
        Start(data, url);
        Assert.NotNull(Shown("btnRetry"));
        return url;
    }

    [Fact]
    public void SongTableThatFailedIsDownloadedAfterRestart()
    {
        string data = NewFolder();
        string url = StartWithSongTableMissing(data);
        // Restarting with the table back fetches it, so the failed version was not taken as done.
        File.WriteAllText(Path.Combine(data, "songs.txt"), SongsWithExtra());
        Start(data, url);
        Assert.Equal(BundledSongs.Append("item_3=Extra Song"), SongRows());
    }

    [Fact]
    public void OfflineWithAnOutdatedSongTableShowsRetry()
    {
        string data = NewFolder();
        StartWithSongTableMissing(data);
        // Offline after that failure, the start stops at retry instead of showing the bundled
        // songs.
        Start(data, offline: true);
        Assert.NotNull(Shown("btnRetry"));
        Assert.Equal("No internet connection.", TextOf("progressBarMessage"));
        Assert.Empty(SongRows());
    }

    [Fact]
    public void NewerSongConfigIsDownloadedListedAndUsedOffline()
    {
        string data = NewFolder();
        Start(data, NewerSongConfig(data, SongsWithExtra()));
        Assert.Equal(BundledSongs.Append("item_3=Extra Song"), SongRows());
        // The newer version is recorded in PlayerPrefs, and the downloaded table is saved as
        // configdata.
        Assert.Equal(2, PlayerPrefs.GetInt("pref_config_songdata_version"));
        Assert.Contains("Extra Song", System.Text.Encoding.UTF8.GetString(FileUtilities.LoadFile("configdata")));

        // Offline, with neither the main config nor the song table reachable: the saved configs.
        File.Delete(Path.Combine(data, "songs.txt"));
        // The third argument makes this start offline.
        Start(data, Url(Path.Combine(data, "missing.json")), true);
        Assert.Equal(BundledSongs.Append("item_3=Extra Song"), SongRows());
        Assert.Null(Shown("btnRetry"));
    }
}
