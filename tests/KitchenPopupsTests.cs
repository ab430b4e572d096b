/*
 * Drives the kitchen's popups from their button handlers and checks the pause state, music volume,
 * lives, fail counts, coins and scene that result. A loss comes from VisitorsServed(10) followed
 * by declining the continue offer, which leads to the repeat popup; a win comes from
 * VisitorsServed(30) and the victory popup. BoosterItems adds the NeatCooking, JazzBand and
 * MasterChef items, and the tests index them as 0, 1 and 2.
 */
using BE;
using Core;
using Core.UI;
using Game;
using Game.Audio;
using Game.Boosters;
using Game.Profiles;
using NUnit.Framework;
using TMPro;
using UI;
using UI.Kitchen;
using UI.Kitchen.BoostersDialogs;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Tests
{
    public class KitchenPopupsTests : KitchenLevelTest
    {
        /// <summary>
        /// This is the background music source: the pause halves its volume and Continue restores
        /// it to 1.
        /// </summary>
        private static AudioSource Music => Singleton<KitchenSoundController>.main.GetComponent<AudioSource>();

        [Test]
        public void ThePauseButtonPausesTheLevelUntilContinue()
        {
            StartKitchen();

            hud.OnPauseButtonClicked();
            var pause = Opened<PausePopup>();
            Assert.IsTrue(PauseHandler.IsPaused);
            Assert.AreEqual(0.5f, Music.volume);

            pause.OnContinueButtonClicked();
            StepUntil(() => !pause.gameObject.activeSelf, 100);
            Assert.IsFalse(PauseHandler.IsPaused);
            Assert.AreEqual(1f, Music.volume);
        }

        /// <summary>
        /// A second background notice while already paused opens no new popup, and declining the
        /// exit returns to the pause. Escape then resumes play without taking a life or counting a
        /// fail.
        /// </summary>
        [Test]
        public void BackgroundingPausesOnceAndDecliningTheExitGoesBackToThePause()
        {
            StartKitchen();
            var lives = Profile.main.totalAttempts;

            PlayerLoop.SendApplicationPause(true);
            var pause = Opened<PausePopup>();
            PlayerLoop.SendApplicationPause(true);
            pause.OnExitButtonClicked();
            Opened<QuestionPopup>().OnRejectButtonClicked();
            Opened<PausePopup>().OnEscapeButton();
            Step(60);

            Assert.IsFalse(pause.gameObject.activeSelf);
            Assert.IsFalse(PauseHandler.IsPaused);
            Assert.AreEqual(lives, Profile.main.totalAttempts);
            Assert.AreEqual(0, PlayerPrefs.GetInt("levelFails1"));
        }

        [Test]
        public void AWonLevelDoublesItsCoinsAfterTheRewardedVideo()
        {
            // The ad stub pays 30 here, and the teardown puts back 100; StartAds runs the ad
            // manager's start-up before the level begins.
            IronSource.RewardAmount = 30;
            StartAds();
            StartKitchen();
            VisitorsServed(30);

            var victory = Opened<VictoryPopup>();
            var income = (TextMeshBENumber)Get(victory, "incomeField");
            Assert.AreEqual(30, income.Value);
            // The income field goes from 30 to 60, and closing the popup carries 60 into the level
            // result.
            victory.ShowRewardVideo();
            StepUntil(() => income.Value == 60, 300);
            victory.Close();
            StepUntil(() => GameState.main.LastResult.IsLevelCompleted, 100);

            Assert.AreEqual(60, GameState.main.LastResult.EarnedCoins);
        }

        [Test]
        public void TheRepeatPopupRecommendsTheBoosterForTheMissedGoalAndRejectLeaves()
        {
            StartKitchen();
            // Only JazzBand stays locked, so its item shows the lock. A missed goal on level 1
            // recommends MasterChef and not NeatCooking.
            var items = BoosterItems(PopupController.main.GetPopUpWindow<RepeatLevelPopup>());
            Unlock(Booster.NeatCooking);
            Unlock(Booster.MasterChef);
            VisitorsServed(10);
            Opened<BoosterPopup>().OnClose();

            var repeat = Opened<RepeatLevelPopup>();
            Assert.IsTrue(Shown(items[2], "recommendedField"));
            Assert.IsFalse(Shown(items[0], "recommendedField"));
            Assert.IsTrue(Shown(items[1], "lockIcon"));
            Assert.AreEqual("Level 1", ((TextMeshProUGUI)Get(repeat, "levelLabel")).text);

            // Escape on the repeat popup declines the replay and leaves the KitchenLevel scene.
            repeat.OnEscapeButton();
            StepUntil(() => SceneManager.GetActiveScene().name != "KitchenLevel", 100);
        }

        [Test]
        public void TheRecommendedBoosterFollowsTheFailCauseAndTheGoal()
        {
            // Spoiled or removed products point to NeatCooking and a disappointed visitor to
            // JazzBand. A missed goal points to MasterChef on level 1 but to JazzBand on level 2,
            // so the choice depends on the current level id.
            Assert.IsTrue(new RepeatLevelController(LevelFailCause.SpoiledProduct, null).IsBoosterRecommended(Booster.NeatCooking));
            Assert.IsTrue(new RepeatLevelController(LevelFailCause.RemovedProduct, null).IsBoosterRecommended(Booster.NeatCooking));
            Assert.IsTrue(new RepeatLevelController(LevelFailCause.DissapointedVisitor, null).IsBoosterRecommended(Booster.JazzBand));
            Assert.IsFalse(new RepeatLevelController(LevelFailCause.DissapointedVisitor, null).IsBoosterRecommended(Booster.NeatCooking));
            Assert.IsTrue(new RepeatLevelController(LevelFailCause.GoalFailed, null).IsBoosterRecommended(Booster.MasterChef));
            ((LevelKitchenHelper)Profile.main.CurrentLevelInfo).CurrentLevelId = "2";
            Assert.IsTrue(new RepeatLevelController(LevelFailCause.GoalFailed, null).IsBoosterRecommended(Booster.JazzBand));
        }

        [Test]
        public void PickingAnUnownedBoosterOnTheRepeatPopupOffersItsPackThenComesBack()
        {
            StartKitchen();
            var items = BoosterItems(PopupController.main.GetPopUpWindow<RepeatLevelPopup>());
            Unlock(Booster.MasterChef);
            VisitorsServed(10);
            Opened<BoosterPopup>().OnClose();
            var repeat = Opened<RepeatLevelPopup>();

            // With none owned, a pick hides the repeat popup behind the pack offer; once one is
            // added, the same pick activates the booster in the game state instead.
            repeat.OnBoosterClicked(items[2]);
            var buy = Opened<BoosterPopup>();
            Assert.IsFalse(repeat.gameObject.activeSelf);
            buy.OnClose();
            Opened<RepeatLevelPopup>();

            Profile.main.AddBooster(Booster.MasterChef, 1);
            repeat.OnBoosterClicked(items[2]);
            Assert.IsTrue(GameState.main.BoosterActiveStatus.Check(Booster.MasterChef));
            Assert.IsTrue(Shown(items[2], "inUseIcon"));
        }
    }
}
