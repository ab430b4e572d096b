/*
 * Plays level 1 to three endings (a win, a loss and an exit from the pause) by sending the
 * visitors' messages or pressing popup buttons. Each test then checks the profile, the saved fail
 * count and the level result.
 */
using System.Collections.Generic;
using Core;
using Game;
using Game.Profiles;
using NUnit.Framework;
using UI;
using UI.Kitchen;
using UI.Kitchen.BoostersDialogs;
using UnityEngine;

namespace Tests
{
    public class LevelFlowTests : KitchenFixture
    {
        /// <summary>What the visitors tell the level: the money they paid, then all five of level 1 came and left.</summary>
        private static void VisitorsServed(int money)
        {
            // Thirty coins meet level 1's goal and ten do not; the five arrivals and departures
            // end the level either way.
            Messenger<int>.Broadcast("VISITOR_PAYED", money, MessengerMode.DONT_REQUIRE_LISTENER);
            for (var i = 0; i < 5; i++) Messenger.Broadcast("VISITOR_WAITS", MessengerMode.DONT_REQUIRE_LISTENER);
            for (var i = 0; i < 5; i++) Messenger.Broadcast("VISITOR_LEAVED", MessengerMode.DONT_REQUIRE_LISTENER);
        }

        [Test]
        public void AWonLevelShowsTheVictoryThenUnlocksTheNextLevelWithAStar()
        {
            StartKitchen();
            VisitorsServed(30);

            // The result is written after the victory popup closes, so the test steps until it
            // appears.
            Opened<VictoryPopup>().Close();
            StepUntil(() => GameState.main.LastResult.IsLevelCompleted, 100);

            Assert.AreEqual("2", Profile.main.CurrentLevelInfo.CurrentLevelId);
            Assert.AreEqual(1, UserResources.main.totalStars);
            Assert.AreEqual(30, GameState.main.LastResult.EarnedCoins);
        }

        [Test]
        public void ALostLevelOffersAContinueThenTheRepeatPopupAndCostsALife()
        {
            StartKitchen();
            var lives = Profile.main.totalAttempts;
            VisitorsServed(10);

            // Declining the continue offer is what leads to the repeat popup and the lost life.
            Opened<BoosterPopup>().OnClose();

            Opened<RepeatLevelPopup>();
            Assert.AreEqual(lives - 1, Profile.main.totalAttempts);
            Assert.AreEqual(1, PlayerPrefs.GetInt("levelFails1"));
            var fail = (IDictionary<string, object>)Sub("lvlfail", "lvl1");
            Assert.AreEqual(lives, fail["lives"], "the fail event reports the lives the level started with, as the quit does");
        }

        [Test]
        public void ExitFromThePauseCountsAsAFailAndLeavesTheKitchen()
        {
            StartKitchen();
            var lives = Profile.main.totalAttempts;

            level.Pause();
            Opened<PausePopup>().OnExitButtonClicked();
            Opened<QuestionPopup>().OnAcceptButtonClicked();
            // The life is taken some steps after accepting, so the test waits for the drop before
            // checking it and the saved fail count.
            StepUntil(() => Profile.main.totalAttempts < lives, 100);

            Assert.AreEqual(lives - 1, Profile.main.totalAttempts);
            Assert.AreEqual(1, PlayerPrefs.GetInt("levelFails1"));
            Assert.IsFalse(GameState.main.LastResult.IsLevelCompleted);
        }
    }
}
