using System.Collections.Generic;
using System.IO;
using System.Linq;
using Core.Data;
using Game.Attempts;
using Game.Kitchen.Data;
using GameKit.Data;
using NUnit.Framework;
using UnityEngine;

namespace Tests
{
    public class DataTests : GameTest
    {
        private readonly List<string> errors = new List<string>();

        [SetUp]
        public void ListenToErrors()
        {
            errors.Clear();
            Application.logMessageReceived += OnLog;
        }

        [TearDown]
        public void StopListening()
        {
            Application.logMessageReceived -= OnLog;
        }

        private void OnLog(string condition, string stackTrace, LogType type)
        {
            if (type == LogType.Error) errors.Add(condition);
        }

        /// <summary>Writes a table into the download cache, as the config download leaves it.</summary>
        private void Cache(string name, string json)
        {
            Directory.CreateDirectory(Path.Combine(dataPath, "Assets"));
            File.WriteAllText(Path.Combine(dataPath, "Assets", name + ".json"), json);
        }

        [Test]
        public void TablesFromTheCacheAreReadById()
        {
            Cache("DKitchen", "[{\"Kitchen\":\"Pancakes\",\"GoldPerLike\":5},{\"Kitchen\":\"Burgers\",\"GoldPerLike\":7}]");
            Cache("DAttemptRestore", "{\"PriceRestore\":12,\"RestoreCooldown\":600,\"VideoCooldown\":40}");
            IDataStorage_Ready();

            var data = DataManager.Data;
            Assert.AreEqual(7, data.ById<DKitchenJson>("Burgers").GoldPerLike);
            Assert.IsNull(data.ById<DKitchenJson>("Pizza"));
            Assert.AreEqual(2, data.Count<DKitchenJson>());
            Assert.AreEqual(new[] { "Burgers", "Pancakes" }, data.PackById<DKitchenJson>("Burgers", "Pizza", "Pancakes").Select(k => k.UniqueID).ToArray());
            Assert.AreEqual(5, data.First<DKitchenJson>(k => k.UniqueID == "Pancakes").GoldPerLike);
            Assert.AreEqual(600, data.First<DAttemptRestore>().RestoreCooldown);
            Assert.AreEqual(12, data.ById<DAttemptRestore>("any").Price);
        }

        private static void IDataStorage_Ready()
        {
            GameKit.Data.Provider.IDataStorage ready = null;
            DataManager.SubscribeWnehDataReady(d => ready = d);
            DataManager.LoadDataAtStartGame();
            Assert.AreSame(DataManager.Data, ready);
        }
    }
}
