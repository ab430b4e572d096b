using System.Reflection;
using UnityEngine;

namespace Core
{
    /// <summary>
    /// One live instance per type, reached through <see cref="main"/>. An instance placed in a scene
    /// registers itself in Awake; otherwise main creates one, from the [Prefab] resource when the
    /// type names one, and keeps it across scene loads. Once the instance is destroyed, or the
    /// application quits, main is null until another instance wakes up, so shutdown code never
    /// creates a new object.
    /// </summary>
    public abstract class Singleton<T> : MonoBehaviour where T : Singleton<T>
    {
        private static T _instance;
        private static bool _destroyed;

        public static T main
        {
            get
            {
                if (_destroyed || SingletonLifetime.isQuitting)
                {
                    return null;
                }

                if (_instance == null)
                {
                    _instance = FindObjectOfType<T>();
                }

                if (_instance == null)
                {
                    var prefab = typeof(T).GetCustomAttribute<PrefabAttribute>(true);
                    var resource = prefab != null ? Resources.Load<GameObject>(prefab.name) : null;
                    var created = resource != null ? Instantiate(resource) : new GameObject(typeof(T).Name);
                    _instance = created.GetComponent<T>() ?? created.AddComponent<T>();
                    DontDestroyOnLoad(created);
                }

                return _instance;
            }
        }

        protected virtual void Awake()
        {
            if (_instance != null && _instance != this)
            {
                Destroy(this);
                return;
            }

            _instance = (T)this;
            _destroyed = false;
            SingletonLifetime.isQuitting = false;
        }

        protected virtual void OnDestroy()
        {
            if (ReferenceEquals(_instance, this))
            {
                _instance = null;
                _destroyed = true;
            }
        }

        private void OnApplicationQuit()
        {
            SingletonLifetime.isQuitting = true;
        }
    }

    /// <summary>
    /// Whether the application is quitting, shared by every Singleton type.
    /// </summary>
    internal static class SingletonLifetime
    {
        public static bool isQuitting;
    }
}
