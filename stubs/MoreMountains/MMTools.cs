// Stand-in for the MoreMountains tools (not its maker's code): singletons, the game event manager and canvas group fading.
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace MoreMountains.Tools
{
    /// <summary>Instance is the cached one, else the one in the scene, else one made on a new GameObject.</summary>
    public class Singleton<T> : MonoBehaviour where T : Component
    {
        protected static T _instance;

        public static T Instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = FindObjectOfType<T>();
                    if (_instance == null)
                        _instance = new GameObject(typeof(T).Name).AddComponent<T>();
                }
                return _instance;
            }
        }

        protected virtual void Awake()
        {
            _instance = this as T;
        }
    }

    /// <summary>Like Singleton, but the first one is kept across scene loads and a later one destroys itself.</summary>
    public class PersistentSingleton<T> : Singleton<T> where T : Component
    {
        protected override void Awake()
        {
            if (_instance == null)
                _instance = this as T;
            if (_instance == this)
                DontDestroyOnLoad(gameObject);
            else
                Destroy(gameObject);
        }
    }

    public struct MMGameEvent
    {
        public string EventName;

        public MMGameEvent(string newName)
        {
            EventName = newName;
        }
    }

    public interface MMEventListener<T>
    {
        void OnMMEvent(T eventType);
    }

    /// <summary>Delivers an event to every listener of its type that started listening and has not stopped.</summary>
    public static class MMEventManager
    {
        internal static class Listeners<T>
        {
            internal static readonly List<MMEventListener<T>> all = new List<MMEventListener<T>>();
        }

        public static void TriggerEvent<T>(T evt)
        {
            foreach (MMEventListener<T> listener in Listeners<T>.all.ToArray())
                listener.OnMMEvent(evt);
        }
    }

    public static class EventRegister
    {
        public static void MMEventStartListening<T>(this MMEventListener<T> caller)
        {
            MMEventManager.Listeners<T>.all.Add(caller);
        }

        public static void MMEventStopListening<T>(this MMEventListener<T> caller)
        {
            MMEventManager.Listeners<T>.all.Remove(caller);
        }
    }

    public static class MMFade
    {
        /// <summary>A coroutine moving the group's alpha to targetAlpha over duration seconds of game time.</summary>
        public static IEnumerator FadeCanvasGroup(CanvasGroup target, float duration, float targetAlpha)
        {
            float start = target.alpha;
            float elapsed = 0;
            while (elapsed < duration)
            {
                target.alpha = start + (targetAlpha - start) * (elapsed / duration);
                yield return null;
                elapsed += Time.deltaTime;
            }
            target.alpha = targetAlpha;
        }
    }
}

namespace MoreMountains.InfiniteRunnerEngine
{
    // Only imported by the game; the namespace needs a type to exist in the compiled library.
    internal static class NamespaceMarker
    {
    }
}
