// Stand-in for the Unity engine (not Unity's code): the host's Engine (player loop, scenes, life cycle, cloning), Time, Input, coroutines, SceneManager.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>Drives the engine headless in game time; the host and the tests call it.</summary>
    public static class Engine
    {
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly Dictionary<string, Object> resources = new Dictionary<string, Object>();
        internal static readonly HashSet<KeyCode> keys = new HashSet<KeyCode>();
        internal static double time, fixedTime, levelStart;
        internal static float dt, smoothDt;
        internal const float fixedDt = 0.02f;
        internal static bool building, inFixed;
        internal static AsyncOperation pendingLoad;
        private static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
        private static readonly List<Coroutine> routines = new List<Coroutine>();
        private static readonly List<GameObject> toDestroy = new List<GameObject>();
        private static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
        private static HashSet<(Collider2D, Collider2D)> touching = new HashSet<(Collider2D, Collider2D)>();
        internal static int frame;
        private static string assetsPath, persistentPath;

        /// <summary>The Assets/ folder: by default the first one holding Resources/ found walking up from the
        /// current directory, then from the program's directory.</summary>
        public static string AssetsPath { get => assetsPath ??= FindAssets(); set => assetsPath = value; }

        public static string PersistentDataPath
        {
            get
            {
                // Unlike Unity's per-app persistent folder, the default is one fixed folder under
                // the system temp directory, shared by every run on the machine; it is created
                // again on each read.
                persistentPath ??= Path.Combine(Path.GetTempPath(), "ttd-persistent");
                Directory.CreateDirectory(persistentPath);
                return persistentPath;
            }
            set => persistentPath = value;
        }

        public static NetworkReachability Reachability { get; set; } = NetworkReachability.ReachableViaLocalAreaNetwork;

        /// <summary>A fresh engine: every object destroyed, no scenes, resources, prefs cache, time or keys.</summary>
        public static void Reset()
        {
            foreach (GameObject g in objects.ToArray())
                if (!g.dead && g.transform.parentT == null)
                    DestroyNow(g);
            objects.Clear();
            scenes.Clear();
            resources.Clear();
            routines.Clear();
            toDestroy.Clear();
            keys.Clear();
            touching.Clear();
            pendingLoad = null;
            PlayerPrefs.cache = null;
            time = fixedTime = levelStart = 0;
            dt = smoothDt = 0;
            frame = 0;
        }

        public static void RegisterScene(string name, Action build) => scenes[name] = build;

        /// <summary>Loads at once: destroys what is not kept, runs the builder, then Awake and OnEnable.</summary>
        public static void LoadScene(string name) => DoLoad(name);

        public static void RegisterResource(string name, Object asset)
        {
            if (asset is GameObject g)
                MakeAsset(g);
            resources[name] = asset;
        }

        /// <summary>Turns a root object and its children into a prefab asset: outside every scene, no life cycle.</summary>
        public static void MakeAsset(GameObject root)
        {
            root.asset = true;
            foreach (Transform child in root.transform.children)
                MakeAsset(child.go);
        }

        public static void PressKey(KeyCode key) => keys.Add(key);

        public static void Run(float seconds, float fps = 60f)
        {
            double end = time + seconds - 1e-6;
            while (time < end)
                Frame(1f / fps);
        }

        /// <summary>One frame: scene activation, Start, fixed steps (FixedUpdate, 2D physics, triggers), Update,
        /// coroutines, LateUpdate, end-of-frame destroys.</summary>
        public static void Frame(float deltaTime)
        {
            frame++;
            dt = deltaTime;
            time += deltaTime;
            smoothDt = smoothDt == 0 ? dt : smoothDt + (dt - smoothDt) * 0.2f;
            if (pendingLoad != null && pendingLoad.allowSceneActivation && pendingLoad.frame < frame)
            {
                AsyncOperation op = pendingLoad;
                pendingLoad = null;
                DoLoad(op.scene);
                op.isDone = true;
            }
            for (List<Behaviour> todo; (todo = Running(false)).Count > 0;)
                foreach (Behaviour b in todo)
                    if (!b.started && b.enabled && b.go.Live)
                    {
                        b.started = true;
                        Send(b, "Start");
                    }
            // Unity limits the fixed steps in a frame through its maximum delta time. This loop
            // has no such limit, so a long frame such as Frame(1f) runs FixedUpdate and
            // PhysicsStep 50 times, at 0.02 s each.
            while (fixedTime + fixedDt <= time + 1e-6)
            {
                fixedTime += fixedDt;
                inFixed = true;
                Broadcast("FixedUpdate");
                PhysicsStep();
                inFixed = false;
            }
            Broadcast("Update");
            foreach (Coroutine c in routines.ToArray())
                if (!c.done && c.owner.dead)
                    c.done = true;
                else if (!c.done && c.frame < frame && time >= c.until)
                    Advance(c);
            routines.RemoveAll(c => c.done);
            Broadcast("LateUpdate");
            while (toDestroy.Count > 0)
            {
                GameObject[] list = toDestroy.ToArray();
                toDestroy.Clear();
                foreach (GameObject g in list)
                    DestroyNow(g);
            }
            keys.Clear();
            objects.RemoveAll(g => g.dead);
        }

        // ---- life cycle ----

        /// <summary>Enabled, awake components of live objects, either started ones or ones still to start.</summary>
        private static List<Behaviour> Running(bool started)
        {
            var list = new List<Behaviour>();
            foreach (GameObject g in objects.ToArray())
                if (g.Live)
                    foreach (Component c in g.components)
                        if (c is Behaviour b && b.enabled && b.awoken && b.started == started && (started || !Doomed(b)))
                            list.Add(b);
            return list;
        }

        private static void Broadcast(string message)
        {
            foreach (Behaviour b in Running(true))
                if (b.enabled && b.go.Live)
                    Send(b, message);
        }

        internal static void Wake(Behaviour b)
        {
            b.awoken = true;
            Send(b, "Awake");
            if (b.enabled && b.go.Live)
                Send(b, "OnEnable");
        }

        internal static void ActiveChanged(GameObject g, bool was)
        {
            if (!g.asset && !g.dead && was != g.activeInHierarchy)
                Walk(g, !was);
        }

        /// <summary>Awake and OnEnable (or OnDisable, and the end of its coroutines) down a hierarchy that
        /// became active (or inactive).</summary>
        private static void Walk(GameObject g, bool on)
        {
            foreach (Component c in g.components.ToArray())
            {
                if (!(c is Behaviour b) || on && !g.activeInHierarchy)
                    continue;
                if (on && !b.awoken)
                {
                    if (!building)
                        Wake(b);
                }
                else if (b.awoken && b.enabled)
                    Send(b, on ? "OnEnable" : "OnDisable");
            }
            if (!on)
                StopCoroutines(c => c.owner.go == g);
            foreach (Transform child in g.transform.children.ToArray())
                if (child.go.active)
                    Walk(child.go, on);
        }

        internal static MethodInfo FindMethod(Type type, string name)
        {
            if (methods.TryGetValue((type, name), out MethodInfo found))
                return found;
            for (Type t = type; t != null && t != typeof(Behaviour); t = t.BaseType)
                foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (m.Name == name && m.GetParameters().Length <= 1)
                        return methods[(type, name)] = m;
            return methods[(type, name)] = null;
        }

        /// <summary>Calls a message method by name (any visibility, inherited); an exception is logged, as the engine does.</summary>
        internal static void Send(Behaviour b, string message, object arg = null)
        {
            MethodInfo m = FindMethod(b.GetType(), message);
            if (m == null)
                return;
            try
            {
                m.Invoke(b, m.GetParameters().Length == 0 ? null : new[] { arg });
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException);
            }
        }

        // ---- destroying ----

        internal static void Destroy(GameObject g)
        {
            if (!(g is null) && !g.dead && !toDestroy.Contains(g))
                toDestroy.Add(g);
        }

        /// <summary>Its object or a parent is marked for destruction this frame: it gets no Start.</summary>
        private static bool Doomed(Component c)
        {
            for (Transform t = c.transform; t != null; t = t.parentT)
                if (toDestroy.Contains(t.go))
                    return true;
            return false;
        }

        internal static void DestroyNow(GameObject g)
        {
            if (g.dead)
                return;
            if (g.Live)
                Walk(g, false);
            Kill(g);
            g.transform.parentT?.children.Remove(g.transform);
        }

        private static void Kill(GameObject g)
        {
            foreach (Component c in g.components.ToArray())
                if (c is Behaviour b && b.awoken)
                    Send(b, "OnDestroy");
            foreach (Transform child in g.transform.children.ToArray())
                Kill(child.go);
            g.dead = true;
            foreach (Component c in g.components)
                c.dead = true;
        }

        // ---- scenes ----

        private static void DoLoad(string name)
        {
            foreach (GameObject g in objects.ToArray())
                if (!g.dead && !g.asset && g.transform.parentT == null && !g.keep)
                    DestroyNow(g);
            objects.RemoveAll(g => g.dead);
            levelStart = time;
            building = true;
            try
            {
                // A name that was never registered throws KeyNotFoundException out of the load.
                // Unity instead logs an error for a scene it cannot load.
                scenes[name]();
            }
            finally
            {
                building = false;
            }
            // The deferred Awake and OnEnable of what the builder made, as a scene load does.
            for (int i = 0; i < objects.Count; i++)
                if (objects[i].Live)
                    foreach (Component c in objects[i].components.ToArray())
                        if (c is Behaviour b && !b.awoken && objects[i].Live)
                            Wake(b);
        }

        /// <summary>
        /// A second call before activation overwrites pendingLoad. The earlier operation then never
        /// loads and never reports isDone, whereas Unity queues async scene loads and completes
        /// each one.
        /// </summary>
        internal static AsyncOperation LoadAsync(string name) =>
            pendingLoad = new AsyncOperation { scene = name, frame = frame, allowSceneActivation = true };

        // ---- coroutines ----

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string name)
        {
            if (!owner.go.Live)
            {
                Debug.LogError("Coroutine couldn't be started because the game object '" + owner.name + "' is inactive!");
                return null;
            }
            var c = new Coroutine { owner = owner, routine = routine, name = name };
            routines.Add(c);
            Advance(c);
            return c;
        }

        internal static void StopCoroutines(Predicate<Coroutine> which)
        {
            foreach (Coroutine c in routines)
                if (which(c))
                    c.done = true;
        }

        /// <summary>Runs the routine to its next yield: WaitForSeconds waits game time, anything else a frame.</summary>
        private static void Advance(Coroutine c)
        {
            c.frame = frame;
            try
            {
                if (c.routine.MoveNext())
                {
                    // Only WaitForSeconds is told apart here. Yielding a Coroutine,
                    // WaitForEndOfFrame, WaitForFixedUpdate or anything else resumes on the next
                    // frame's coroutine pass. In Unity, a yielded Coroutine waits for that routine
                    // to finish.
                    c.until = c.routine.Current is WaitForSeconds w ? time + w.seconds - 1e-5 : 0;
                    return;
                }
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
            c.done = true;
        }

        // ---- cloning ----

        private static readonly object Skip = new object();

        /// <summary>Instantiate: a copy of the whole hierarchy with its components' serialized fields; references
        /// into the copied hierarchy point at the copies.</summary>
        internal static T Clone<T>(T original, Transform parent, bool stays, bool posed, Vector3 pos, Quaternion rot) where T : Object
        {
            GameObject src = original as GameObject ?? ((Component)(Object)original).go;
            var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            GameObject root = CopyTree(src, map);
            foreach (KeyValuePair<object, object> pair in new List<KeyValuePair<object, object>>(map))
                if (pair.Key is Component)
                    CopyFields(pair.Key, pair.Value, map);
            root.name = src.name + "(Clone)";
            root.transform.localPosition = posed ? pos : src.transform.position;
            root.transform.localRotation = posed ? rot : src.transform.rotation;
            if (parent != null)
                root.transform.SetParent(parent, stays);
            if (root.Live)
                Walk(root, true);
            return original is GameObject ? (T)(Object)root : (T)map[original];
        }

        private static GameObject CopyTree(GameObject s, Dictionary<object, object> map)
        {
            var g = new GameObject(s.name, s.transform.GetType()) { tag = s.tag, layer = s.layer, active = s.active };
            map[s] = g;
            foreach (Component c in s.components)
            {
                if (c is Transform)
                {
                    map[c] = g.transform;
                    continue;
                }
                var n = (Component)Activator.CreateInstance(c.GetType(), true);
                n.go = g;
                g.components.Add(n);
                map[c] = n;
            }
            foreach (Transform child in s.transform.children)
            {
                Transform t = CopyTree(child.go, map).transform;
                t.parentT = g.transform;
                g.transform.children.Add(t);
            }
            return g;
        }

        /// <summary>Engine types keep all their state; scripts keep public and [SerializeField] fields, as the
        /// engine serializes them.</summary>
        private static void CopyFields(object from, object to, Dictionary<object, object> map)
        {
            for (Type t = from.GetType(); t != typeof(Object) && t != typeof(object); t = t.BaseType)
            {
                bool engine = IsEngineType(t);
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.IsDefined(typeof(NonSerializedAttribute), false) || !engine && (f.IsInitOnly || typeof(Delegate).IsAssignableFrom(f.FieldType)
                        || !f.IsPublic && !f.IsDefined(typeof(SerializeField))))
                        continue;
                    object v = CopyValue(f.GetValue(from), map);
                    if (v != Skip)
                        f.SetValue(to, v);
                }
            }
        }

        private static bool IsEngineType(Type t) => t.Namespace != null && t.Namespace.StartsWith("UnityEngine");

        private static object CopyValue(object v, Dictionary<object, object> map)
        {
            switch (v)
            {
                case null:
                case string _:
                    return v;
                case Object o:
                    return map.TryGetValue(o, out object mapped) ? mapped : o;
                case Array a:
                    Array array = Array.CreateInstance(a.GetType().GetElementType(), a.Length);
                    for (int i = 0; i < a.Length; i++)
                        array.SetValue(Element(a.GetValue(i), map), i);
                    return array;
            }
            Type t = v.GetType();
            if (t.IsValueType)
                return v;
            if (v is IList list && t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                var copy = (IList)Activator.CreateInstance(t);
                foreach (object e in list)
                    copy.Add(Element(e, map));
                return copy;
            }
            // Unity deep-copies instances of its own [Serializable] classes held in script fields.
            // Here any non-engine reference value is skipped, so the clone keeps whatever its own
            // constructor or field initializer gave that field.
            if (!IsEngineType(t))
                return Skip;
            object plain = Activator.CreateInstance(t, true);
            CopyFields(v, plain, map);
            return plain;
        }

        private static object Element(object e, Dictionary<object, object> map)
        {
            object v = CopyValue(e, map);
            // A skipped element is put into the new array or list as the same object. Plain class
            // instances inside collections are therefore shared between original and clone, where
            // Unity would copy them.
            return v == Skip ? e : v;
        }

        // ---- 2D physics ----

        internal static List<Collider2D> Colliders()
        {
            var list = new List<Collider2D>();
            foreach (GameObject g in objects)
                if (g.Live)
                    foreach (Component c in g.components)
                        if (c is Collider2D col && col.enabled)
                            list.Add(col);
            return list;
        }

        /// <summary>Gravity, then bodies move by their velocity; a body's circle collider that starts to overlap a trigger
        /// sends OnTriggerEnter2D to the body's object.</summary>
        private static void PhysicsStep()
        {
            foreach (GameObject g in objects.ToArray())
                if (g.Live && g.GetComponent<Rigidbody2D>() is Rigidbody2D rb)
                {
                    rb.velocity += new Vector2(0, -9.81f * rb.gravityScale * fixedDt);
                    g.transform.position += (Vector3)(rb.velocity * fixedDt);
                }
            List<Collider2D> all = Colliders();
            var now = new HashSet<(Collider2D, Collider2D)>();
            var enters = new List<(Collider2D a, Collider2D b)>();
            foreach (Collider2D a in all)
                if (a is CircleCollider2D circle && a.GetComponent<Rigidbody2D>() != null)
                    foreach (Collider2D b in all)
                        if (b.isTrigger && b.go != a.go && b.HitsCircle(circle.bounds.center, circle.bounds.extents.x) && now.Add((a, b)) && !touching.Contains((a, b)))
                            enters.Add((a, b));
            touching = now;
            // Only the moving body's object gets OnTriggerEnter2D. Unity also sends it to the
            // trigger's object. Neither OnTriggerStay2D nor OnTriggerExit2D is ever sent, and only
            // circle colliders on a Rigidbody2D object can enter.
            foreach (var (a, b) in enters)
                SendToObject(a.gameObject, "OnTriggerEnter2D", b);
        }

        private static void SendToObject(GameObject g, string message, object arg)
        {
            foreach (Component c in g.components.ToArray())
                if (c is Behaviour b && b.awoken)
                    Send(b, message, arg);
        }

        private static string FindAssets()
        {
            foreach (string start in new[] { Directory.GetCurrentDirectory(), AppContext.BaseDirectory })
                for (DirectoryInfo d = new DirectoryInfo(start); d != null; d = d.Parent)
                    if (Directory.Exists(Path.Combine(d.FullName, "Assets", "Resources")))
                        return Path.Combine(d.FullName, "Assets");
            return Path.Combine(Directory.GetCurrentDirectory(), "Assets");
        }
    }

    public static class Time
    {
        /// <summary>Game time; inside FixedUpdate the fixed-step time.</summary>
        public static float time => (float)(Engine.inFixed ? Engine.fixedTime : Engine.time);
        /// <summary>
        /// Inside FixedUpdate, Unity's deltaTime gives the fixed step. Here it always gives the
        /// frame's delta, including during the fixed steps.
        /// </summary>
        public static float deltaTime => Engine.dt;
        public static float smoothDeltaTime => Engine.smoothDt;
        public static float timeSinceLevelLoad => (float)(Engine.time - Engine.levelStart);
    }

    public enum KeyCode { Escape = 27 }

    public static class Input
    {
        /// <summary>True during the frame after the host pressed the key.</summary>
        public static bool GetKeyDown(KeyCode key) => Engine.keys.Contains(key);
    }

    public sealed class WaitForSeconds
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public sealed class Coroutine
    {
        internal MonoBehaviour owner;
        internal IEnumerator routine;
        internal string name;
        internal double until;
        internal int frame;
        internal bool done;
    }

    public class AsyncOperation
    {
        internal string scene;
        internal int frame;

        /// <summary>The scene activates on a later frame once this is true.</summary>
        public bool allowSceneActivation { get; set; }
        public bool isDone { get; internal set; }
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        public static AsyncOperation LoadSceneAsync(string sceneName) => Engine.LoadAsync(sceneName);
    }
}
