using UnityEngine;

namespace Evvezo.Utils
{
    /// <summary>
    /// The one T of the game: the one in the scene, else a new GameObject named after T. The first
    /// one lives across scene loads; a later one destroys itself when it wakes.
    /// </summary>
    public class SingletonMono<T> : MonoBehaviour where T : MonoBehaviour
    {
        private static T current;

        public static T Instance
        {
            get
            {
                if (current == null)
                {
                    current = FindObjectOfType<T>();
                    if (current == null)
                    {
                        current = new GameObject(typeof(T).Name).AddComponent<T>();
                    }
                }
                return current;
            }
        }

        public static T instance
        {
            get { return Instance; }
        }

        protected virtual void Awake()
        {
            if (current == null)
            {
                current = this as T;
            }
            if (current != this)
            {
                Destroy(gameObject);
                return;
            }
            DontDestroyOnLoad(gameObject);
        }
    }
}
