using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.Json.Nodes;
using Evvezo.Utils;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// Start-up through the example's menu scene and the player loop, on a fresh data folder each.
/// </summary>
[Collection("Engine")]
public class StartupTests
{
    static readonly string[] BundledSongs = { "item_0=Warm Up", "item_1=Night Run", "item_2=Sky Steps" };

    static string NewFolder()
    {
        return Directory.CreateTempSubdirectory("ttd-startup-").FullName;
    }

    static string Url(string path)
    {
        return new Uri(path).AbsoluteUri;
    }

    /// <summary>
    /// A new launch of the game in this process: a fresh engine, the game's process-wide statics
    /// cleared as a new process has them (the store's controller, the plain singletons), then the
    /// host's Program.Start. Other tests may use it.
    /// </summary>
    internal static void Launch(string data, bool offline, string configUrl)
    {
        Engine.Reset();
        const BindingFlags Static = BindingFlags.NonPublic | BindingFlags.Static;
        typeof(UnityIAP).GetField("m_StoreController", Static).SetValue(null, null);
        typeof(UnityIAP).GetField("m_StoreExtensionProvider", Static).SetValue(null, null);
        typeof(Singleton<ConfigManager>).GetField("current", Static).SetValue(null, null);
        typeof(Singleton<PlayerDataService>).GetField("current", Static).SetValue(null, null);
        Program.Start(data, offline, configUrl);
    }

    static void StartGame(string data, bool offline, string configUrl)
    {
        Launch(data, offline, configUrl);
        Engine.Run(4f);
    }

    static string[] SongRows()
    {
        return UnityEngine.Object.FindObjectsOfType<SongItemCtrl>().OrderBy(r => r.name).Select(r => r.name + "=" + r.lbSongName.text).ToArray();
    }

    static bool RetryShown()
    {
        return UnityEngine.Object.FindObjectsOfType<Button>().Any(b => b.name == "btnRetry");
    }

    /// <summary>
    /// Writes a main config whose song table is one version newer, linked to a four-song table in
    /// the folder; returns its URL.
    /// </summary>
    static string NewerSongConfig(string folder)
    {
        string songs = Path.Combine(Engine.AssetsPath, "Resources", "LocalConfigFirstTime", "configdata.txt");
        File.WriteAllText(Path.Combine(folder, "songs.txt"), File.ReadAllText(songs) + "3\tExtra Song\tTester\ttrue\tSongs/song0.wav\tSongs/song0.mid\tfalse\t0\t0\n");
        var config = JsonNode.Parse(File.ReadAllText(Path.Combine(Engine.AssetsPath, "Resources", "LocalConfigFirstTime", "gameconfig.json")));
        config["ConfigSongData_Version"] = 2;
        config["ConfigSongData_Link"] = Url(Path.Combine(folder, "songs.txt"));
        File.WriteAllText(Path.Combine(folder, "gameconfig.json"), config.ToJsonString());
        return Url(Path.Combine(folder, "gameconfig.json"));
    }

    [Fact]
    public void OnlineStartUpOpensTheSongList()
    {
        StartGame(NewFolder(), false, null);
        Assert.Equal(BundledSongs, SongRows());
        Assert.True(HUDSceneCtrl.Instance.gameObject.activeInHierarchy);
        Assert.True(FileUtilities.IsFileExist("gameconfig"));
        Assert.True(FileUtilities.IsFileExist("configdata"));
    }

    [Fact]
    public void OfflineStartUpUsesTheSavedConfigs()
    {
        string data = NewFolder();
        StartGame(data, false, NewerSongConfig(data));
        File.Delete(Path.Combine(data, "songs.txt"));
        StartGame(data, true, Url(Path.Combine(data, "missing.json")));
        Assert.Equal(BundledSongs.Append("item_3=Extra Song"), SongRows());
        Assert.False(RetryShown());
    }

    [Fact]
    public void FailedStepShowsRetryAndRetryGoesOn()
    {
        string data = NewFolder();
        StartGame(data, false, Url(Path.Combine(data, "missing.json")));
        Assert.True(RetryShown());
        Assert.Equal("Download failed.", UnityEngine.Object.FindObjectsOfType<Text>().Single(t => t.name == "progressBarMessage").text);
        Assert.Empty(SongRows());
        MainGameManager.Instance.mainGameConfigUrl = Program.DefaultConfigUrl();
        Program.Command("click btnRetry");
        Engine.Run(4f);
        Assert.False(RetryShown());
        Assert.Equal(BundledSongs, SongRows());
    }

    [Fact]
    public void NewerSongConfigIsDownloadedAndListed()
    {
        string data = NewFolder();
        StartGame(data, false, NewerSongConfig(data));
        Assert.Equal(BundledSongs.Append("item_3=Extra Song"), SongRows());
        Assert.Equal(2, PlayerPrefs.GetInt("pref_config_songdata_version"));
        Assert.Contains("Extra Song", System.Text.Encoding.UTF8.GetString(FileUtilities.LoadFile("configdata")));
    }
}
