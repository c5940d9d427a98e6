using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.Json.Nodes;
using Evvezo.Utils;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// What the test classes share: a new launch of the game through the example's host, clicks,
/// what is shown, the profile, the clock, main configs written for a test, the first song and
/// taps on its notes.
/// </summary>
static class TestGame
{
    public static PlayerDataModel Profile
    {
        get { return PlayerDataService.Instance.GetPlayerData(); }
    }

    public static string NewFolder()
    {
        return Directory.CreateTempSubdirectory("ttd-test-").FullName;
    }

    public static string Url(string path)
    {
        return new Uri(path).AbsoluteUri;
    }

    public static long Now()
    {
        return (long)(DateTime.Now - TimeHelper.dt1970).TotalSeconds;
    }

    /// <summary>
    /// A new launch of the game in this process: a fresh engine, the game's process-wide statics
    /// cleared as a new process has them (the store's controller, the plain singletons), the host's
    /// Program.Start, then the start-up's four seconds (to the song list when it goes well).
    /// </summary>
    public static void Start(string data, string configUrl = null, bool offline = false)
    {
        Engine.Reset();
        const BindingFlags Static = BindingFlags.NonPublic | BindingFlags.Static;
        typeof(UnityIAP).GetField("m_StoreController", Static).SetValue(null, null);
        typeof(UnityIAP).GetField("m_StoreExtensionProvider", Static).SetValue(null, null);
        typeof(Singleton<ConfigManager>).GetField("current", Static).SetValue(null, null);
        typeof(Singleton<PlayerDataService>).GetField("current", Static).SetValue(null, null);
        Program.Start(data, offline, configUrl);
        Engine.Run(4f);
    }

    public static void Click(string name)
    {
        Program.Command("click " + name);
    }

    /// <summary>The active object of that name (a view is shown when it is active in the scene).</summary>
    public static GameObject Shown(string name)
    {
        return UnityEngine.Object.FindObjectsOfType<Transform>().SingleOrDefault(t => t.name == name)?.gameObject;
    }

    public static string TextOf(string name)
    {
        return Shown(name).GetComponent<Text>().text;
    }

    /// <summary>Writes the bundled main config, changed by edit, into folder; returns its URL.</summary>
    public static string Config(string folder, Action<JsonNode> edit)
    {
        JsonNode config = JsonNode.Parse(File.ReadAllText(Path.Combine(Engine.AssetsPath, "Resources", "LocalConfigFirstTime", "gameconfig.json")));
        edit(config);
        File.WriteAllText(Path.Combine(folder, "gameconfig.json"), config.ToJsonString());
        return Url(Path.Combine(folder, "gameconfig.json"));
    }

    /// <summary>The bundled song table with rows appended.</summary>
    public static string BundledSongsAnd(string rows)
    {
        return File.ReadAllText(Path.Combine(Engine.AssetsPath, "Resources", "LocalConfigFirstTime", "configdata.txt")) + rows;
    }

    /// <summary>A main config whose song table is one version newer, linked to songs (a table) in folder.</summary>
    public static string NewerSongConfig(string folder, string songs)
    {
        File.WriteAllText(Path.Combine(folder, "songs.txt"), songs);
        return Config(folder, c =>
        {
            c["ConfigSongData_Version"] = 2;
            c["ConfigSongData_Link"] = Url(Path.Combine(folder, "songs.txt"));
        });
    }

    /// <summary>From the song list, loads the first song; its result screen.</summary>
    public static ResultCtrl PlayFirstSong()
    {
        Click("item_0");
        Engine.Run(4f);
        return UnityEngine.Object.FindObjectOfType<ResultCtrl>();
    }

    /// <summary>Taps the road's points from..to, each when the music reaches its note's time (while it plays).</summary>
    public static void Tap(int from, int to)
    {
        for (int k = from; k <= to; k++)
        {
            float time = float.Parse(RoadManager.Instance.RoadPoint.pointObj[k].name);
            while (RoadManager.Instance.CurAudio.time < time && RoadManager.Instance.CurAudio.isPlaying)
            {
                Engine.Frame(1f / 60f);
            }
            PlayerInput.Instance.gesture.Tap();
        }
    }
}
