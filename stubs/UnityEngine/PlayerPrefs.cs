// Engine stand-in: PlayerPrefs, kept in memory and saved as PlayerPrefs.txt under persistentDataPath.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;
using System.Text.Json.Serialization;

namespace UnityEngine
{
    /// <summary>
    /// The keys are loaded from the file the first time PlayerPrefs is touched, and loaded again
    /// whenever Application.persistentDataPath has changed since (changes not saved to the old path
    /// are dropped, like another device's). Save writes the file; so does the end of the process
    /// when there are unsaved changes, as Unity saves on quit.
    /// </summary>
    public static class PlayerPrefs
    {
        private const string FileName = "PlayerPrefs.txt";

        private static readonly JsonSerializerOptions s_JsonOptions = new JsonSerializerOptions
        {
            WriteIndented = true,
            NumberHandling = JsonNumberHandling.AllowNamedFloatingPointLiterals
        };

        /// <summary>
        /// This lock lets any thread call these methods in this stub; Unity allows PlayerPrefs only
        /// on the main thread and throws on other threads.
        /// </summary>
        private static readonly object s_Lock = new object();
        private static Dictionary<string, object> s_Values = new Dictionary<string, object>();
        private static string s_LoadedDirectory;
        private static bool s_Dirty;

        static PlayerPrefs()
        {
            AppDomain.CurrentDomain.ProcessExit += (sender, e) => SaveIfDirty();
        }

        // The file's shape: one map per value type.
        private class Stored
        {
            public Dictionary<string, int> Ints { get; set; }
            public Dictionary<string, float> Floats { get; set; }
            public Dictionary<string, string> Strings { get; set; }
        }

        public static void SetInt(string key, int value)
        {
            Set(key, value);
        }

        public static int GetInt(string key)
        {
            return GetInt(key, 0);
        }

        public static int GetInt(string key, int defaultValue)
        {
            object value = Get(key);
            return value is int ? (int)value : defaultValue;
        }

        public static void SetFloat(string key, float value)
        {
            Set(key, value);
        }

        public static float GetFloat(string key)
        {
            return GetFloat(key, 0f);
        }

        public static float GetFloat(string key, float defaultValue)
        {
            object value = Get(key);
            return value is float ? (float)value : defaultValue;
        }

        public static void SetString(string key, string value)
        {
            Set(key, value ?? string.Empty);
        }

        public static string GetString(string key)
        {
            return GetString(key, string.Empty);
        }

        public static string GetString(string key, string defaultValue)
        {
            object value = Get(key);
            return value is string ? (string)value : defaultValue;
        }

        public static bool HasKey(string key)
        {
            lock (s_Lock)
            {
                EnsureLoaded();
                return s_Values.ContainsKey(key);
            }
        }

        public static void DeleteKey(string key)
        {
            lock (s_Lock)
            {
                EnsureLoaded();
                if (s_Values.Remove(key))
                {
                    s_Dirty = true;
                }
            }
        }

        public static void DeleteAll()
        {
            lock (s_Lock)
            {
                EnsureLoaded();
                s_Values.Clear();
                s_Dirty = true;
            }
        }

        public static void Save()
        {
            lock (s_Lock)
            {
                EnsureLoaded();
                WriteFile();
                s_Dirty = false;
            }
        }

        private static void SaveIfDirty()
        {
            lock (s_Lock)
            {
                if (s_Dirty && s_LoadedDirectory != null)
                {
                    WriteFile();
                    s_Dirty = false;
                }
            }
        }

        private static void Set(string key, object value)
        {
            lock (s_Lock)
            {
                EnsureLoaded();
                s_Values[key] = value;
                s_Dirty = true;
            }
        }

        private static object Get(string key)
        {
            lock (s_Lock)
            {
                EnsureLoaded();
                object value;
                s_Values.TryGetValue(key, out value);
                return value;
            }
        }

        // Called under the lock.
        private static void EnsureLoaded()
        {
            string directory = Application.persistentDataPath;
            if (directory == s_LoadedDirectory)
            {
                return;
            }

            s_Values = ReadFile(Path.Combine(directory, FileName));
            s_LoadedDirectory = directory;
            s_Dirty = false;
        }

        private static Dictionary<string, object> ReadFile(string path)
        {
            Dictionary<string, object> values = new Dictionary<string, object>();
            if (!File.Exists(path))
            {
                return values;
            }

            Stored stored;
            try
            {
                stored = JsonSerializer.Deserialize<Stored>(File.ReadAllText(path), s_JsonOptions);
            }
            catch (JsonException e)
            {
                // An unreadable file counts as no prefs, as a lost prefs store does on a device.
                Console.WriteLine("[Warning] PlayerPrefs: ignoring unreadable " + path + ": " + e.Message);
                return values;
            }

            if (stored == null)
            {
                return values;
            }

            if (stored.Ints != null)
            {
                foreach (KeyValuePair<string, int> pair in stored.Ints)
                {
                    values[pair.Key] = pair.Value;
                }
            }

            if (stored.Floats != null)
            {
                foreach (KeyValuePair<string, float> pair in stored.Floats)
                {
                    values[pair.Key] = pair.Value;
                }
            }

            if (stored.Strings != null)
            {
                foreach (KeyValuePair<string, string> pair in stored.Strings)
                {
                    values[pair.Key] = pair.Value;
                }
            }

            return values;
        }

        // Called under the lock, with the file's directory loaded.
        private static void WriteFile()
        {
            Stored stored = new Stored
            {
                Ints = new Dictionary<string, int>(),
                Floats = new Dictionary<string, float>(),
                Strings = new Dictionary<string, string>()
            };
            foreach (KeyValuePair<string, object> pair in s_Values)
            {
                if (pair.Value is int)
                {
                    stored.Ints[pair.Key] = (int)pair.Value;
                }
                else if (pair.Value is float)
                {
                    stored.Floats[pair.Key] = (float)pair.Value;
                }
                else
                {
                    stored.Strings[pair.Key] = (string)pair.Value;
                }
            }

            Directory.CreateDirectory(s_LoadedDirectory);
            string path = Path.Combine(s_LoadedDirectory, FileName);
            string temporary = path + ".tmp";
            File.WriteAllText(temporary, JsonSerializer.Serialize(stored, s_JsonOptions));
            File.Move(temporary, path, true);
        }
    }
}
