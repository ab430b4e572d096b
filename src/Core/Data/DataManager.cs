using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Core.AssetsManager;
using Game.Dialogs.Data;
using Game.Kitchen.Visitors.Data;
using GameKit.Data;
using GameKit.Data.Provider;
using Newtonsoft.Json;
using Scripts.Game;
using UnityEngine;

namespace Core.Data
{
    /// <summary>
    /// Holds the game's config data. Data is null until LoadDataAtStartGame has run; it then holds
    /// every [JsonConfig] table from the downloaded configs cache and the ScriptableObject boxes.
    /// </summary>
    public static class DataManager
    {
        private const string ConfigsTag = "jsonConfigs";

        private static readonly List<Action<IDataStorage>> readyCallbacks = new List<Action<IDataStorage>>();

        public static IDataStorage Data { get; private set; }

        /// <summary>
        /// Runs the callback at once if the data is loaded, otherwise once it is.
        /// </summary>
        public static void SubscribeWnehDataReady(Action<IDataStorage> onDataReady)
        {
            if (Data != null)
            {
                onDataReady(Data);
            }
            else
            {
                readyCallbacks.Add(onDataReady);
            }
        }

        /// <summary>
        /// Reads every table from the cache the config downloads filled. A missing required table
        /// is logged as an error and left out, like a missing optional one.
        /// </summary>
        public static void LoadDataAtStartGame()
        {
            var storage = new DataStorage();

            foreach (Type type in GetConfigTypes())
            {
                LoadJsonConfig(storage, type, type.GetCustomAttribute<JsonConfigAttribute>(false));
            }

            LoadBox<VisitorSettings>(storage);
            LoadBox<CharacterProvider>(storage);
            LoadBox<BoostersSettings>(storage);

            Data = storage;

            Action<IDataStorage>[] callbacks = readyCallbacks.ToArray();
            readyCallbacks.Clear();
            foreach (var callback in callbacks)
            {
                callback(storage);
            }
        }

        private static IEnumerable<Type> GetConfigTypes()
        {
            return typeof(DataManager).Assembly.GetTypes()
                .Where(t => t.IsClass && !t.IsAbstract && t.IsDefined(typeof(JsonConfigAttribute), false));
        }

        private static void LoadJsonConfig(DataStorage storage, Type type, JsonConfigAttribute config)
        {
            string fileName = config.IsSingle || string.IsNullOrEmpty(config.FileName) ? type.Name : config.FileName;
            // Logs its own error when the file is not in the cache.
            string json = AssetBundleDownloader.main.GetConfigFromCache(fileName + ".json", ConfigsTag);
            if (string.IsNullOrEmpty(json))
            {
                if (!config.IsOptional)
                {
                    Debug.LogError("[Data] Required config " + fileName + " for " + type.Name + " is missing");
                }
                return;
            }

            Type providerType = config.IsSingle ? typeof(SingleJsonProvider<>) : typeof(JsonDataProvider<>);
            var provider = (ILoadedConfigsProvider)Activator.CreateInstance(providerType.MakeGenericType(type));
            try
            {
                provider.LoadConfigData(json);
            }
            catch (JsonException exception)
            {
                Debug.LogError("[Data] Config " + fileName + " can't be read as " + type.Name + ": " + exception.Message);
                return;
            }
            storage.AddBox(provider);
        }

        /// <summary>
        /// ScriptableObject boxes come from Resources under their class name; an absent one is
        /// skipped.
        /// </summary>
        private static void LoadBox<T>(DataStorage storage) where T : DataBox
        {
            T box = Resources.Load<T>(typeof(T).Name);
            if (box == null)
            {
                return;
            }
            box.Reload();
            storage.AddBox(box);
        }
    }
}
