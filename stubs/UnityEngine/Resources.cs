// Engine stand-in: ScriptableObject and Resources, whose assets come from a registry that the host or a test fills.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject
        {
            return (T)CreateInstance(typeof(T));
        }

        public static ScriptableObject CreateInstance(Type type)
        {
            var instance = (ScriptableObject)Activator.CreateInstance(type, true);
            instance.name = string.Empty;
            return instance;
        }
    }

    public static class Resources
    {
        private static readonly Dictionary<string, Object> assets = new Dictionary<string, Object>();

        /// <summary>Puts an asset at a Resources path, as the project's Resources folders would hold it.</summary>
        public static void Register(string path, Object asset)
        {
            assets[path] = asset;
        }

        public static void Clear()
        {
            assets.Clear();
        }

        public static T Load<T>(string path) where T : Object
        {
            return Load(path, typeof(T)) as T;
        }

        public static Object Load(string path)
        {
            return Load(path, typeof(Object));
        }

        public static Object Load(string path, Type type)
        {
            if (!assets.TryGetValue(path, out var asset) || asset == null) return null;
            if (type.IsInstanceOfType(asset)) return asset;
            if (asset is GameObject go && typeof(Component).IsAssignableFrom(type)) return go.GetComponent(type);
            return null;
        }

        /// <summary>
        /// Does nothing in this stub; Unity frees the asset's loaded data so that it reloads on
        /// next use.
        /// </summary>
        public static void UnloadAsset(Object assetToUnload)
        {
        }

        public static AsyncOperation UnloadUnusedAssets()
        {
            var operation = new AsyncOperation();
            // Done at once here, unlike Unity, whose unload finishes on a later frame.
            operation.SetDone();
            return operation;
        }
    }
}
