// Stand-in for the Unity engine (not Unity's code): Application, Debug, PlayerPrefs, Resources, WWW, audio, sprites, materials, Animator, Camera.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Text;
using System.Text.Json;
using System.Threading.Tasks;

namespace UnityEngine
{
    public enum NetworkReachability { NotReachable, ReachableViaLocalAreaNetwork = 2 }

    public enum RuntimePlatform { Android = 11, IPhonePlayer = 8 }

    public static class Application
    {
        public static string streamingAssetsPath => Path.Combine(Engine.AssetsPath, "StreamingAssets");
        public static string persistentDataPath => Engine.PersistentDataPath;
        public static NetworkReachability internetReachability => Engine.Reachability;
        public static string identifier => "com.evvezo.ttd";
        public static RuntimePlatform platform => RuntimePlatform.Android;
    }

    /// <summary>Writes to standard output.</summary>
    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);
        public static void LogWarning(object message) => Console.WriteLine("Warning: " + message);
        public static void LogError(object message) => Console.WriteLine("Error: " + message);
        public static void LogException(Exception exception) => Console.WriteLine("Exception: " + exception);
    }

    /// <summary>Kept in PlayerPrefs.json under the persistent data path, written on each change.</summary>
    public static class PlayerPrefs
    {
        internal static Dictionary<string, int> cache;

        private static string FilePath => Path.Combine(Engine.PersistentDataPath, "PlayerPrefs.json");

        private static Dictionary<string, int> Data =>
            cache ??= File.Exists(FilePath) ? JsonSerializer.Deserialize<Dictionary<string, int>>(File.ReadAllText(FilePath)) : new Dictionary<string, int>();

        public static int GetInt(string key, int defaultValue = 0) => Data.TryGetValue(key, out int v) ? v : defaultValue;

        public static void SetInt(string key, int value)
        {
            Data[key] = value;
            Save();
        }

        public static void DeleteAll()
        {
            Data.Clear();
            Save();
        }

        private static void Save() => File.WriteAllText(FilePath, JsonSerializer.Serialize(cache));
    }

    public static class Resources
    {
        public static Object Load(string path) => Load<Object>(path);

        /// <summary>What the host registered under the name, else Assets/Resources/name.* as a TextAsset (T is TextAsset or Object).</summary>
        public static T Load<T>(string path) where T : Object
        {
            path = path.Replace('\\', '/');
            if (Engine.resources.TryGetValue(path, out Object asset) && asset is T found)
                return found;
            string full = Path.Combine(Engine.AssetsPath, "Resources", path), dir = Path.GetDirectoryName(full);
            if (!Directory.Exists(dir))
                return null;
            foreach (string file in Directory.GetFiles(dir))
                if (Path.GetFileNameWithoutExtension(file) == Path.GetFileName(full))
                    return (T)(Object)new TextAsset(File.ReadAllBytes(file)) { name = Path.GetFileName(full) };
            return null;
        }

        /// <summary>Nothing here is ever unloaded.</summary>
        public static void UnloadUnusedAssets() { }
    }

    public class TextAsset : Object
    {
        internal TextAsset(byte[] bytes) { this.bytes = bytes; }

        public byte[] bytes { get; }
        public string text => Decode(bytes);

        internal static string Decode(byte[] data) => Encoding.UTF8.GetString(data).TrimStart('\uFEFF');
    }

    /// <summary>Loads an http(s) URL, a file:// URL or a plain path in the background while frames run; it is done
    /// at the earliest on the frame after the one that made it. While the load is in flight, the first look at
    /// isDone in a frame waits up to that frame's length of real time for it, so that game time does not outrun
    /// the load (frames take real time on a device).</summary>
    public class WWW : IDisposable
    {
        private static readonly HttpClient http = new HttpClient();
        private readonly Task loading;
        private readonly int startFrame = Engine.frame;
        private volatile bool done;
        private byte[] data = Array.Empty<byte>();
        private int waitedFrame = -1;

        public WWW(string url)
        {
            this.url = url;
            loading = Task.Run(Load);
        }

        public string url { get; }

        public bool isDone
        {
            get
            {
                if (Engine.frame == startFrame)
                    return false;
                if (!done && waitedFrame != Engine.frame)
                {
                    waitedFrame = Engine.frame;
                    loading.Wait(TimeSpan.FromSeconds(Math.Max(Time.deltaTime, 1f / 60)));
                }
                return done;
            }
        }

        public float progress { get; private set; }
        /// <summary>Null on success, a message on any failure.</summary>
        public string error { get; private set; }
        public byte[] bytes => data;
        public string text => TextAsset.Decode(data);

        private async Task Load()
        {
            try
            {
                if (url.StartsWith("http://", StringComparison.OrdinalIgnoreCase) || url.StartsWith("https://", StringComparison.OrdinalIgnoreCase))
                {
                    using HttpResponseMessage response = await http.GetAsync(url, HttpCompletionOption.ResponseHeadersRead);
                    if (!response.IsSuccessStatusCode)
                        throw new Exception((int)response.StatusCode + " " + response.ReasonPhrase);
                    long total = response.Content.Headers.ContentLength ?? 0;
                    using Stream stream = await response.Content.ReadAsStreamAsync();
                    var memory = new MemoryStream();
                    var buffer = new byte[65536];
                    for (int n; (n = await stream.ReadAsync(buffer)) > 0;)
                    {
                        memory.Write(buffer, 0, n);
                        if (total > 0)
                            progress = Math.Min(1f, (float)memory.Length / total);
                    }
                    data = memory.ToArray();
                }
                else
                    data = await File.ReadAllBytesAsync(url.StartsWith("file://") ? new Uri(url).LocalPath : url);
            }
            catch (Exception e)
            {
                error = string.IsNullOrEmpty(e.Message) ? e.GetType().Name : e.Message;
            }
            progress = 1;
            done = true;
        }

        /// <summary>A clip named after the file; its length comes from the WAV header, else 0.</summary>
        public AudioClip GetAudioClipCompressed() =>
            new AudioClip { name = Path.GetFileNameWithoutExtension(url.Split('?')[0]), length = WavSeconds(data) };

        /// <summary>Stops waiting for the load; a load not finished yet reports an error.</summary>
        public void Dispose()
        {
            if (!done)
                error ??= "aborted";
        }

        private static float WavSeconds(byte[] b)
        {
            if (b.Length < 12 || Encoding.ASCII.GetString(b, 0, 4) != "RIFF" || Encoding.ASCII.GetString(b, 8, 4) != "WAVE")
                return 0;
            int byteRate = 0;
            for (int i = 12; i + 8 <= b.Length;)
            {
                string id = Encoding.ASCII.GetString(b, i, 4);
                int size = BitConverter.ToInt32(b, i + 4);
                if (id == "fmt " && i + 20 <= b.Length)
                    byteRate = BitConverter.ToInt32(b, i + 16);
                else if (id == "data")
                    return byteRate > 0 ? (float)Math.Min(size, b.Length - i - 8) / byteRate : 0;
                if (size < 0)
                    break;
                i += 8 + size + (size & 1);
            }
            return 0;
        }
    }

    public class AudioClip : Object
    {
        public float length { get; internal set; }

        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream) =>
            new AudioClip { name = name, length = (float)lengthSamples / frequency };
    }

    /// <summary>Plays nothing; its time moves with game time times pitch while it plays, and it stops at the
    /// clip's end (when the length is known) unless it loops.</summary>
    public class AudioSource : Behaviour
    {
        [NonSerialized] private bool playing, paused;

        public AudioClip clip { get; set; }
        public float volume { get; set; } = 1;
        public float pitch { get; set; } = 1;
        public bool loop { get; set; }
        public float dopplerLevel { get; set; }
        public float minDistance { get; set; }
        public float time { get; set; }
        public bool isPlaying => playing;

        public void Play()
        {
            playing = clip != null;
            paused = false;
        }

        public void Pause()
        {
            paused = playing;
            playing = false;
        }

        public void UnPause()
        {
            playing |= paused;
            paused = false;
        }

        public void Stop()
        {
            playing = paused = false;
            time = 0;
        }

        private void Update()
        {
            if (!playing)
                return;
            time += Time.deltaTime * pitch;
            if (clip != null && clip.length > 0 && time >= clip.length)
            {
                if (loop)
                    time %= clip.length;
                else
                    Stop();
            }
        }
    }

    public class Texture2D : Object
    {
        public Texture2D(int width, int height) { }
    }

    public class Sprite : Object
    {
        internal Rect rect;
        internal Vector2 pivotNormalized;
        internal float pixelsPerUnit;

        /// <summary>Size in world units (rect over pixels per unit) around the pivot.</summary>
        public Bounds bounds
        {
            get
            {
                var size = new Vector3(rect.width / pixelsPerUnit, rect.height / pixelsPerUnit, 0);
                return new Bounds(new Vector3((0.5f - pivotNormalized.x) * size.x, (0.5f - pivotNormalized.y) * size.y, 0), size);
            }
        }

        /// <summary>pivot is normalized: (0.5, 0.5) is the middle.</summary>
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit = 100f) =>
            new Sprite { rect = rect, pivotNormalized = pivot, pixelsPerUnit = pixelsPerUnit };
    }

    public class Shader : Object
    {
        public static Shader Find(string name) => new Shader { name = name };
    }

    public class Material : Object
    {
        public Material(Shader shader) { }
    }

    /// <summary>Animates nothing; it keeps its speed.</summary>
    public class Animator : Behaviour
    {
        public float speed { get; set; } = 1;

        public void SetTrigger(string name)
        {
        }
    }

    public enum CameraClearFlags { SolidColor = 2 }

    public class Camera : Behaviour
    {
        public CameraClearFlags clearFlags { get; set; }
        public Color backgroundColor { get; set; }
    }
}

namespace UnityEngine.Networking
{
    // Only imported by the game; the namespace needs a type to exist in the compiled library.
    internal static class NamespaceMarker
    {
    }
}

namespace UnityEngine.U2D
{
    // Only imported by the game; the namespace needs a type to exist in the compiled library.
    internal static class NamespaceMarker
    {
    }
}
