using System.Collections.Generic;
using System.IO;
using System.Linq;
using Core.Data;
using Game.Attempts;
using Game.Kitchen.Data;
using GameKit.Data;
using GameKit.Data.Provider;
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
            // The same cache folder CityTest writes the city layout into.
            Directory.CreateDirectory(Path.Combine(dataPath, "Assets"));
            File.WriteAllText(Path.Combine(dataPath, "Assets", name + ".json"), json);
        }

        [Test]
        public void TablesFromTheCacheAreReadById()
        {
            Cache("DKitchen", "[{\"Kitchen\":\"Pancakes\",\"GoldPerLike\":5},{\"Kitchen\":\"Burgers\",\"GoldPerLike\":7}]");
            Cache("DAttemptRestore", "{\"PriceRestore\":12,\"RestoreCooldown\":600,\"VideoCooldown\":40}");
            IDataStorage ready = null;
            // The callback gets the same storage that DataManager.Data then returns.
            DataManager.SubscribeWnehDataReady(d => ready = d);
            DataManager.LoadDataAtStartGame();

            var data = DataManager.Data;
            Assert.AreSame(data, ready);
            Assert.AreEqual(7, data.ById<DKitchenJson>("Burgers").GoldPerLike);
            Assert.IsNull(data.ById<DKitchenJson>("Pizza"));
            Assert.AreEqual(2, data.Count<DKitchenJson>());
            // Ids with no row are left out and the rest keep the order they were asked in.
            Assert.AreEqual(new[] { "Burgers", "Pancakes" }, data.PackById<DKitchenJson>("Burgers", "Pizza", "Pancakes").Select(k => k.UniqueID).ToArray());
            Assert.AreEqual(5, data.First<DKitchenJson>(k => k.UniqueID == "Pancakes").GoldPerLike);
            Assert.AreEqual(600, data.First<DAttemptRestore>().RestoreCooldown);
            // A table that is a single object answers any id with that object.
            Assert.AreEqual(12, data.ById<DAttemptRestore>("any").Price);
        }

        [Test]
        public void ATableWithADuplicateIdKeepsItsEarlierRowsAndLogsTheId()
        {
            var provider = new JsonDataProvider<DKitchenJson>();
            // This first table stays after the second is rejected.
            provider.LoadConfigData("[{\"Kitchen\":\"Pancakes\"}]");

            // The empty row has no Kitchen. The repeated Burgers id makes the whole second table
            // rejected, and the message text is matched as it stands.
            provider.LoadConfigData("[{\"Kitchen\":\"Burgers\"},{},{\"Kitchen\":\"Burgers\"}]");

            Assert.IsNotNull(provider["Pancakes"]);
            Assert.IsNull(provider["Burgers"]);
            Assert.AreEqual(new[] { "UniqueID dublicate: Burgers for DKitchenJson" }, errors);
        }

        [Test]
        public void TablesTheCacheCannotGiveAreLoggedAndLeftOut()
        {
            // Cut-off JSON, so the whole table is left out and the others still load.
            Cache("DKitchen", "[{\"Kitchen\":");
            Cache("DAttemptRestore", "{\"PriceRestore\":12}");

            DataManager.LoadDataAtStartGame();

            Assert.AreEqual(0, DataManager.Data.Count<DKitchenJson>());
            Assert.AreEqual(12, DataManager.Data.First<DAttemptRestore>().Price);
            Assert.That(errors, Has.Some.StartsWith("[Data] Config DKitchen can't be read as DKitchenJson"));
            Assert.That(errors, Has.Member("[Data] Required config DBoostersInfo for DBoostersInfo is missing"));
            // DUpgrades is not required, so its absence logs nothing.
            Assert.That(errors, Has.None.Contains("Required config DUpgrades"));
        }
    }
}
