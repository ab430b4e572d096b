// Engine stand-in: Caching of downloaded asset bundle versions, kept in cache folders with an index file.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;

namespace UnityEngine
{
    /// <summary>
    /// A bundle version (name and hash) counts as cached once UnityWebRequestAssetBundle.GetAssetBundle received it,
    /// as a bundle of the stand-in's format, into Caching.currentCacheForWriting. A cache folder holds each version's
    /// data at &lt;name&gt;/&lt;hash&gt;/__data and lists the versions in the index file __index.json, so the cache
    /// survives restarts. Lookups search every cache added in this run and the current one.
    /// Thread-safe: requests store into the cache from their own task.
    /// </summary>
    public static class Caching
    {
        private const string IndexFileName = "__index.json";
        private const string DataFileName = "__data";

        private static readonly object gate = new object();
        private static readonly List<string> cachePaths = new List<string>();
        private static readonly Dictionary<string, HashSet<string>> indexes = new Dictionary<string, HashSet<string>>();
        private static string writingPath;

        public static bool ready
        {
            get { return true; }
        }

        /// <summary>A cache in that folder (created if missing); the same cache when it was added before.</summary>
        public static Cache AddCache(string cachePath)
        {
            if (string.IsNullOrEmpty(cachePath)) throw new ArgumentException("The cache path is empty.");
            var full = Path.GetFullPath(cachePath);
            Directory.CreateDirectory(full);
            lock (gate)
            {
                if (!cachePaths.Contains(full)) cachePaths.Add(full);
            }
            return new Cache(full);
        }

        /// <summary>The cache downloads are written to: by default UnityCache/Shared under the persistent data path.</summary>
        public static Cache currentCacheForWriting
        {
            get
            {
                lock (gate)
                {
                    if (writingPath != null) return new Cache(writingPath);
                }
                return AddCache(Path.Combine(Application.persistentDataPath, "UnityCache", "Shared"));
            }
            set
            {
                if (!value.valid) throw new ArgumentException("The cache is not valid.");
                lock (gate)
                {
                    writingPath = value.path;
                    if (!cachePaths.Contains(writingPath)) cachePaths.Add(writingPath);
                }
            }
        }

        public static bool IsVersionCached(CachedAssetBundle cachedBundle)
        {
            return FindData(cachedBundle.name, cachedBundle.hash) != null;
        }

        /// <summary>The data of a cached version; null when no cache holds it.</summary>
        internal static byte[] ReadCachedData(string name, Hash128 hash)
        {
            var file = FindData(name, hash);
            if (file == null) return null;
            try
            {
                return File.ReadAllBytes(file);
            }
            catch (IOException)
            {
                return null;
            }
        }

        /// <summary>Stores a received version in a cache folder and lists it in the folder's index.</summary>
        internal static void Store(string cachePath, string name, Hash128 hash, byte[] data)
        {
            if (string.IsNullOrEmpty(name) || !hash.isValid) return;
            lock (gate)
            {
                var file = DataFile(cachePath, name, hash);
                Directory.CreateDirectory(Path.GetDirectoryName(file));
                File.WriteAllBytes(file, data);
                var index = Index(cachePath);
                if (index.Add(Key(name, hash))) WriteIndex(cachePath, index);
            }
        }

        private static string FindData(string name, Hash128 hash)
        {
            if (string.IsNullOrEmpty(name) || !hash.isValid) return null;
            lock (gate)
            {
                var paths = new List<string>(cachePaths);
                if (writingPath != null && !paths.Contains(writingPath)) paths.Add(writingPath);
                foreach (var path in paths)
                {
                    if (!Directory.Exists(path) || !Index(path).Contains(Key(name, hash))) continue;
                    var file = DataFile(path, name, hash);
                    if (File.Exists(file)) return file;
                }
                return null;
            }
        }

        private static HashSet<string> Index(string cachePath)
        {
            if (indexes.TryGetValue(cachePath, out var index)) return index;
            index = new HashSet<string>();
            var file = Path.Combine(cachePath, IndexFileName);
            if (File.Exists(file))
            {
                try
                {
                    var entries = JsonSerializer.Deserialize<List<IndexEntry>>(File.ReadAllText(file), new JsonSerializerOptions { IncludeFields = true });
                    foreach (var entry in entries ?? new List<IndexEntry>()) index.Add(Key(entry.name, Hash128.Parse(entry.hash)));
                }
                catch (JsonException)
                {
                    Debug.LogWarning("The cache index " + file + " is unreadable; the cache starts empty.");
                }
            }
            indexes[cachePath] = index;
            return index;
        }

        private static void WriteIndex(string cachePath, HashSet<string> index)
        {
            var entries = index.Select(key => key.Split('\n')).Select(parts => new IndexEntry { name = parts[0], hash = parts[1] }).OrderBy(e => e.name).ThenBy(e => e.hash).ToList();
            File.WriteAllText(Path.Combine(cachePath, IndexFileName), JsonSerializer.Serialize(entries, new JsonSerializerOptions { IncludeFields = true, WriteIndented = true }));
        }

        private static string Key(string name, Hash128 hash)
        {
            return name + "\n" + hash;
        }

        private static string DataFile(string cachePath, string name, Hash128 hash)
        {
            var folder = string.Concat(name.Select(c => Path.GetInvalidFileNameChars().Contains(c) ? '_' : c));
            return Path.Combine(cachePath, folder, hash.ToString(), DataFileName);
        }

        private class IndexEntry
        {
            public string name;
            public string hash;
        }
    }

    /// <summary>A cache folder; default(Cache) is not valid.</summary>
    public struct Cache
    {
        private readonly string m_Path;

        internal Cache(string path)
        {
            m_Path = path;
        }

        public string path
        {
            get { return m_Path; }
        }

        public bool valid
        {
            get { return m_Path != null && Directory.Exists(m_Path); }
        }

        public bool ready
        {
            get { return valid; }
        }
    }

    public struct CachedAssetBundle
    {
        private string m_Name;
        private Hash128 m_Hash;

        public CachedAssetBundle(string name, Hash128 hash)
        {
            m_Name = name;
            m_Hash = hash;
        }

        public string name
        {
            get { return m_Name; }
            set { m_Name = value; }
        }

        public Hash128 hash
        {
            get { return m_Hash; }
            set { m_Hash = value; }
        }
    }
}
