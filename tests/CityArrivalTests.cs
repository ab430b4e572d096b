using System.Collections.Generic;
using Core;
using Core.UI;
using Game;
using Game.CityScene.Loading;
using Game.Profiles;
using I2.Loc;
using NUnit.Framework;
using UI;
using UI.City;
using UI.City.DailyBonus;
using UnityEngine;

namespace Tests
{
    /// <summary>City arrival (CityAutoBehaviour): what comes up when the city scene opens, in the code's order.</summary>
    public class CityArrivalTests : CitySceneTest
    {
        private readonly List<string> queued = new List<string>();
        private CityHUD hud;

        /// <summary>
        /// The city scene: popups, HUD and the arrival behaviour; the map's loader reports its build finished once the
        /// test lets it. A message already on screen holds the queue, so the arrival's popups stay in their order.
        /// </summary>
        private ObjectsLoader BuildCity()
        {
            MakeCanvas();
            AddPopup<MessagePopup>("message");
            AddPopup<DailyBonusPopup>("dailyBonus");
            AddPopup<RateUsPopup>("rateUs", "btnsParent", Child(popups.transform, "Stars").transform, "exitBtn", Child(popups.transform, "Exit"));
            AddPopup<UpdateAppPopup>("updateApp");
            AddStartLevelPopup();
            StartPopups();
            foreach (var popup in popups.GetComponentsInChildren<Popup>(true)) popup.onAddedToQueue += p => queued.Add(p.Id);
            hud = MakeHud();
            hud.gameObject.SetActive(true);
            var loader = Make<ObjectsLoader>();
            loader.enabled = false;
            MakeInactive<CityAutoBehaviour>("CityAutoBehaviour", null, "hud", hud, "citySceneLoader", loader).gameObject.SetActive(true);
            popups.OpenOutOfQueue<MessagePopup>("message");
            return loader;
        }

        private static void FinishBuild(ObjectsLoader loader)
        {
            Set(loader, "<IsFinishBuildScene>k__BackingField", true);
        }

        [Test]
        public void AfterAWonLevelTheBonusThenRateUsComeAndTheCoinsAreCredited()
        {
            // Yesterday's bonus was taken and midnight has passed: the next one is ready.
            InGameTimers.main.CreateTimer("daily_bonus_timer", 3600f);
            LoadGame();
            var state = GameState.main;
            Term("Notifications/PUSH_NOTIFICATION_4", "New task: %TASK_NAME%");
            state.TasksController.ActivateTask("1");
            for (var i = 0; i < 4; i++) state.RateUs.PlayerFinishLevel();
            state.PrepareStartLevel();
            state.SetCoinsInLastLevel(120);
            state.WinLevel();
            var coins = UserResources.main.totalCoins;

            var loader = BuildCity();
            Step(5);
            CollectionAssert.IsEmpty(queued);
            FinishBuild(loader);
            Step(5);

            CollectionAssert.AreEqual(new[] { "dailyBonus", "rateUs" }, queued);
            Assert.AreEqual(coins + 120, UserResources.main.totalCoins);
            Assert.AreEqual(0, state.invisibleStars);
            CollectionAssert.IsEmpty(errors);

            // The next arrival with no level won between (a level left by the tutorial's skip) credits nothing more.
            MakeInactive<CityAutoBehaviour>("CityAutoBehaviour", null, "hud", hud, "citySceneLoader", loader).gameObject.SetActive(true);
            Step(5);
            Assert.AreEqual(coins + 120, UserResources.main.totalCoins);
        }

        [Test]
        public void AfterALostLevelTheLostLifeIsNotedAndNoRewardIsGiven()
        {
            LoadGame();
            GameState.main.PrepareStartLevel();
            GameState.main.SetCoinsInLastLevel(120);
            GameState.main.LoseLevel();
            var coins = UserResources.main.totalCoins;
            var noted = 0;
            Messenger.AddListener("ATTEMPT_LOSE_LAST_LEVEL", () => { noted++; });

            FinishBuild(BuildCity());
            Step(5);

            CollectionAssert.IsEmpty(errors);
            Assert.AreEqual(1, noted);
            Assert.AreEqual(4, Profile.main.totalAttempts);
            Assert.AreEqual(coins, UserResources.main.totalCoins);
            CollectionAssert.IsEmpty(queued);
        }
    }
}
