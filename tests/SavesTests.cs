/*
 * Checks that the profile's save files carry changes across a restart, and how a start reacts to
 * saves that were edited, cleared or broken. NextStart resets the player loop and the game's
 * statics so that the singletons load again from the files in dataPath. EditSave rewrites one JSON
 * save file between two starts. Each test changes state through the game's own calls, touches the
 * files if it needs to, calls NextStart and asserts what the fresh objects read.
 */
using System.IO;
using Core;
using Game;
using Game.Boosters;
using Game.Profiles;
using Newtonsoft.Json.Linq;
using NUnit.Framework;
using UnityEngine;

namespace Tests
{
    public class SavesTests : GameTest
    {
        private void NextStart()
        {
            PlayerLoop.Reset();
            ResetGameStatics();
        }

        private void EditSave(string file, System.Action<JObject> edit)
        {
            var path = Path.Combine(dataPath, file);
            // The save is parsed as a JSON object, so the file must hold valid JSON;
            // JObject.ToString writes it back indented, changing only the edited value.
            var json = JObject.Parse(File.ReadAllText(path));
            edit(json);
            File.WriteAllText(path, json.ToString());
        }

        [Test]
        public void ChangesAreThereAtTheNextStart()
        {
            // Adding 50 coins gives the 150 asserted below, so this fixture starts with 100 coins.
            UserResources.main.ChangeCurrencyAmount(Currency.Coins, 50);
            Profile.main.AddBooster(Booster.JazzBand, 2);
            TutorialData.main.FinishSituationalTutorial("t1");
            AnalyticsData.main.AddTry();
            InGameTimers.main.CreateTimer("build", 60);
            new ObjectFileReader<TasksData>().ReadData().ActivateTask("task1");
            new ObjectFileReader<RateUsData>().ReadData().Drop(true);

            NextStart();

            Assert.AreEqual(150, UserResources.main.totalCoins);
            Assert.AreEqual(2, Profile.main.GetTotalBoostersOf(Booster.JazzBand));
            Assert.IsTrue(TutorialData.main.IsSituationalTutorialFinished("t1"));
            Assert.AreEqual(1, AnalyticsData.main.numberOfTries);
            Assert.AreEqual(60, InGameTimers.main.GetTimer("build").duration);
            Assert.IsTrue(new ObjectFileReader<TasksData>().ReadData().IsActiveTask("task1"));
            // The Drop(true) saved before the restart is read back as NeedWatch being false.
            Assert.IsFalse(new ObjectFileReader<RateUsData>().ReadData().NeedWatch);
        }

        [Test]
        public void SavesEditedOutsideTheGameFailTheirChecksumAndStartOver()
        {
            UserResources.main.ChangeCurrencyAmount(Currency.Gem, 5);
            new ObjectFileReader<TasksData>().ReadData().ActivateTask("task1");
            Profile.main.AddBooster(Booster.JazzBand, 2);
            // Each edit changes one stored value inside a save file; the "v" field is replaced by
            // a value worked out from the "k" field next to it.
            EditSave("profile_r.dat", json => json["param.02"]["v"] = (int)json["param.02"]["k"] ^ 9999);
            EditSave("profile_s.dat", json => json["burger.v1.3"] = false);
            EditSave("profile.dat", json => json["burger.v1.03"] = 7);

            NextStart();

            // The boosters and the task are gone, and the coins are back at the starting 100
            // instead of keeping anything earned before the edits.
            Assert.AreEqual(0, Profile.main.GetTotalBoostersOf(Booster.JazzBand));
            Assert.AreEqual(100, UserResources.main.totalCoins);
            Assert.AreEqual(25, UserResources.main.totalGems);
            Assert.IsFalse(new ObjectFileReader<TasksData>().ReadData().IsActiveTask("task1"));
        }

        [Test]
        public void ClearProfileEmptiesTheSavesSoTheNextStartIsFresh()
        {
            UserResources.main.ChangeCurrencyAmount(Currency.Stars, 3);
            Profile.main.RemoveAttempt();
            TutorialData.main.FinishTutorialBlock();
            InGameTimers.main.CreateTimer("attempt_timer", 60);
            new ObjectFileReader<TasksData>().ReadData().ActivateTask("task1");

            // The saves are cleared before NextStart, so the new start reads the emptied files.
            ClearDataManager.ClearProfile();
            NextStart();

            Assert.AreEqual(0, UserResources.main.totalStars);
            // A fresh profile has all MAX_ATTEMPTS again, so the attempt removed above no longer
            // counts.
            Assert.AreEqual(Profile.MAX_ATTEMPTS, Profile.main.totalAttempts);
            Assert.AreEqual(0, TutorialData.main.nextTutorialBlockNumber);
            Assert.IsNull(InGameTimers.main.GetTimer("attempt_timer"));
            Assert.IsFalse(new ObjectFileReader<TasksData>().ReadData().IsActiveTask("task1"));
        }

        [Test]
        public void AnUnreadableProfileIsReplacedByAFreshOneAndTheOtherSavesAreCleared()
        {
            UserResources.main.ChangeCurrencyAmount(Currency.Coins, 50);
            Profile.main.AddBooster(Booster.JazzBand, 2);
            // The file ends right after a key and its colon, so it can't be parsed as JSON.
            File.WriteAllText(Path.Combine(dataPath, "profile.dat"), "{\"burger.v1.07\":");

            NextStart();

            Assert.IsTrue(Profile.main.DeleteProfile);
            Assert.AreEqual(0, Profile.main.GetTotalBoostersOf(Booster.JazzBand));
            // FileInfo.Length throws if the file is missing, so this also asserts that
            // profile_r.dat still exists but is empty.
            Assert.AreEqual(0, new FileInfo(Path.Combine(dataPath, "profile_r.dat")).Length);
        }
    }
}
