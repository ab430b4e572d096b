using System.IO;
using Core;
using Game;
using Game.Boosters;
using Game.Profiles;
using NUnit.Framework;
using UnityEngine;

namespace Tests
{
    public class SavesTests : GameTest
    {
        [Test]
        public void ChangesAreThereAtTheNextStart()
        {
            UserResources.main.ChangeCurrencyAmount(Currency.Coins, 50);
            Profile.main.AddBooster(Booster.JazzBand, 2);
            TutorialData.main.FinishSituationalTutorial("t1");
            AnalyticsData.main.AddTry();
            InGameTimers.main.CreateTimer("build", 60);
            new ObjectFileReader<TasksData>().ReadData().ActivateTask("task1");
            new ObjectFileReader<RateUsData>().ReadData().Drop(true);

            foreach (var f in Directory.GetFiles(dataPath)) System.Console.Error.WriteLine(f + " " + File.ReadAllText(f));
            PlayerLoop.Reset();
            ResetGameStatics();

            Assert.AreEqual(150, UserResources.main.totalCoins);
            Assert.AreEqual(2, Profile.main.GetTotalBoostersOf(Booster.JazzBand));
            Assert.IsTrue(TutorialData.main.IsSituationalTutorialFinished("t1"));
            Assert.AreEqual(1, AnalyticsData.main.numberOfTries);
            Assert.AreEqual(60, InGameTimers.main.GetTimer("build").duration);
            Assert.IsTrue(new ObjectFileReader<TasksData>().ReadData().IsActiveTask("task1"));
            Assert.IsFalse(new ObjectFileReader<RateUsData>().ReadData().NeedWatch);
        }
    }
}
