using System;
using System.IO;
using System.Linq;
using TouchScript.Gestures;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The engine host: registers the scenes, loads "SceneManager", runs the player loop and reads
/// typed commands (tap, click NAME, key escape, wait SECONDS, show, quit).
/// Settings: --data DIR or TTD_DATA_PATH (persistent data folder), --offline or TTD_OFFLINE=1,
/// --config-url URL or TTD_CONFIG_URL (main config; default the bundled gameconfig.json).
/// </summary>
public static class Program
{
    const float Fps = 60f;

    public static void Main(string[] args)
    {
        string data = Setting(args, "--data", "TTD_DATA_PATH");
        string offline = args.Contains("--offline") ? "1" : Environment.GetEnvironmentVariable("TTD_OFFLINE");
        Start(data, offline == "1", Setting(args, "--config-url", "TTD_CONFIG_URL"));
        string line;
        while ((line = Console.ReadLine()) != null && line.Trim() != "quit")
        {
            Command(line.Trim());
        }
    }

    /// <summary>
    /// Sets the data folder (when given), reachability and main config URL (the bundled
    /// gameconfig.json when null), registers the scenes and loads "SceneManager".
    /// </summary>
    public static void Start(string dataPath, bool offline, string configUrl)
    {
        if (dataPath != null)
        {
            Directory.CreateDirectory(dataPath);
            Engine.PersistentDataPath = dataPath;
        }
        Engine.Reachability = offline ? NetworkReachability.NotReachable : NetworkReachability.ReachableViaLocalAreaNetwork;
        MenuScene.ConfigUrl = configUrl ?? DefaultConfigUrl();
        MenuScene.Register();
        Engine.LoadScene("SceneManager");
        Engine.Frame(1f / Fps);
    }

    /// <summary>A file:// URL to the bundled Assets/Resources/LocalConfigFirstTime/gameconfig.json.</summary>
    public static string DefaultConfigUrl()
    {
        return new Uri(Path.Combine(Engine.AssetsPath, "Resources", "LocalConfigFirstTime", "gameconfig.json")).AbsoluteUri;
    }

    /// <summary>Runs one typed command, then a few frames so its effects start.</summary>
    public static void Command(string line)
    {
        string[] words = line.Split(' ', 2, StringSplitOptions.RemoveEmptyEntries);
        string arg = words.Length > 1 ? words[1].Trim() : "";
        switch (words.Length > 0 ? words[0] : "")
        {
            case "tap":
                UnityEngine.Object.FindObjectOfType<TapGesture>()?.Tap();
                break;
            case "click":
                var button = UnityEngine.Object.FindObjectsOfType<Button>().FirstOrDefault(b => b.gameObject.name == arg);
                if (button == null)
                {
                    Console.WriteLine("no active button " + arg);
                }
                button?.onClick.Invoke();
                break;
            case "key" when arg == "escape":
                Engine.PressKey(KeyCode.Escape);
                break;
            case "wait":
                Engine.Run(float.Parse(arg, System.Globalization.CultureInfo.InvariantCulture), Fps);
                break;
            case "show":
                foreach (var text in UnityEngine.Object.FindObjectsOfType<Text>())
                {
                    Show(text, text.text);
                }
                foreach (var text in UnityEngine.Object.FindObjectsOfType<TMPro.TextMeshProUGUI>())
                {
                    Show(text, text.text);
                }
                return;
            default:
                Console.WriteLine("commands: tap, click NAME, key escape, wait SECONDS, show, quit");
                return;
        }
        Engine.Run(3f / Fps, Fps);
    }

    /// <summary>Prints a view's text with its object's name (after its parent's, to tell list rows apart).</summary>
    static void Show(Component view, string text)
    {
        var parent = view.transform.parent;
        Console.WriteLine((parent != null ? parent.name + "/" : "") + view.gameObject.name + ": " + text);
    }

    static string Setting(string[] args, string option, string variable)
    {
        int i = Array.IndexOf(args, option);
        return i >= 0 && i + 1 < args.Length ? args[i + 1] : Environment.GetEnvironmentVariable(variable);
    }
}
