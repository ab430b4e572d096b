/*
 * Checks the lives (attempts) rules through GameState and the profile. Each lost level takes one
 * of five lives, a timer brings one back per cooldown, and time spent away is counted at the next
 * start. Lives can also be restored for gems or for a rewarded video. Each test makes its own
 * GameState; the restore tests also build the restore popup and its helper popups with
 * MakeRestorePopups, then open it with OpenRestorePopup before pressing its buttons.
 */
using System;
using Core;
using Core.UI;
using Game;
using Game.Profiles;
using NUnit.Framework;
using TMPro;
using UI;
using UI.City.AttemtsRestore;
using UI.City.Store;
using UI.Startup;
using UnityEngine;
using UnityEngine.UI;

namespace Tests
{
    public class LivesTests : CityServicesTest
    {
        private GameState state;
        private AttemptRestorePopup restorePopup;
        private Button gemsButton;
        private Button videoButton;

        private void LoseLevels(int count)
        {
            for (var i = 0; i < count; i++) state.LoseLevel();
        }

        /// <summary>The city's popups for lives: the restore popup with its two restore buttons, the quick gem offer, the message.</summary>
        private void MakeRestorePopups()
        {
            StartAds();
            MakeEffects();
            restorePopup = MakePopup<AttemptRestorePopup>("videoAttempts", "showItemsIfEmty", new GameObject[0]);
            var assembly = typeof(AttemptRestorePopup).Assembly;
            // The two restore helpers are created by type name through reflection. Each gets its
            // own button plus a price text or an image before the popup receives them in
            // _gemRestore and _freeRestore.
            var forGems = Activator.CreateInstance(assembly.GetType("UI.City.AttemtsRestore.ForGemsRestore"));
            gemsButton = Child<Button>(restorePopup);
            Set(forGems, "_btn", gemsButton);
            Set(forGems, "_priceText", Child<TextMeshProUGUI>(restorePopup));
            var forVideo = Activator.CreateInstance(assembly.GetType("UI.City.AttemtsRestore.FreeForVideoRestore"));
            videoButton = Child<Button>(restorePopup);
            Set(forVideo, "_btn", videoButton);
            Set(forVideo, "_btnImage", Child<Image>(restorePopup));
            Set(restorePopup, "_gemRestore", forGems);
            Set(restorePopup, "_freeRestore", forVideo);
            var timeBar = Child<TimeBar>(restorePopup);
            Set(timeBar, "_textTime", Child<TextMeshProUGUI>(timeBar));
            Set(restorePopup, "timebar", timeBar);
            Set(restorePopup, "startPosition", Child<RectTransform>(restorePopup));
            Set(restorePopup, "heartsAmmount", Child<TextMeshProUGUI>(restorePopup));
            Set(restorePopup, "_infoText", Child<TextMeshProUGUI>(restorePopup));
            Set(restorePopup, "_layoutGroup", Child<VerticalLayoutGroup>(restorePopup));
            var message = MakePopup<MessagePopup>("message");
            Set(message, "message", Child<TextMeshProUGUI>(message));
            Set(message, "buttonText", Child<TextMeshProUGUI>(message));
            Set(message, "tittleLabel", Child<TextMeshProUGUI>(Child<RectTransform>(message)));
            // The quick gem offer and the message popup are registered alongside the restore
            // popup: a shortfall of gems opens the first, and an unavailable video opens the
            // second.
            MakePopups(restorePopup, MakePopup<FastGemBuyPopUp>("fastgemBuy", "_slots", new InappStoreSlot[0]), message);
        }

        /// <summary>With no lives left the city opens the restore popup (CityHUD, CityAutoBehaviour).</summary>
        private void OpenRestorePopup()
        {
            PopupController.main.AddToQueue<AttemptRestorePopup>();
            // Waits up to 30 steps for the popup to show, then 10 more before the tests press its
            // buttons.
            StepUntil(() => restorePopup.gameObject.activeSelf, 30);
            Step(10);
        }

        [Test]
        public void LostLevelsTakeTheLivesAndWithNoneALevelDoesNotStart()
        {
            state = MakeGameState();
            // Lives start at 5: four losses leave 1, and the fifth and sixth leave 0, so the count
            // does not go below zero.
            LoseLevels(4);
            Assert.AreEqual(1, Profile.main.totalAttempts);
            LoseLevels(2);
            Assert.AreEqual(0, Profile.main.totalAttempts);

            SceneLoader.LoadLevelScene();
            Step(3);
            Assert.IsNull(UnityEngine.Object.FindObjectOfType<LoaderScreen>());
        }

        [Test]
        public void ALifeComesBackWhenTheTimerRunsOut()
        {
            state = MakeGameState();
            LoseLevels(2);
            // Two losses leave 3 lives; one comes back between the 29th and the 31st Step, and
            // another by the 62nd.
            Step(29, 60f);
            Assert.AreEqual(3, Profile.main.totalAttempts);
            Step(2, 60f);
            Assert.AreEqual(4, Profile.main.totalAttempts);
            Step(31, 60f);
            Assert.AreEqual(5, Profile.main.totalAttempts);
        }

        [Test]
        public void AfterAClosedSpellTheDueLivesAreBackAndTheNextWaitsOnlyTheRest()
        {
            state = MakeGameState();
            LoseLevels(3);

            // 1900 s away cover one 1800 s cooldown: 2 lives become 3, and the 100 s beyond it
            // count toward the next life, leaving about 1700 s (within 3 s).
            CloseGameFor(1800 + 100);
            state = MakeGameState();

            Assert.AreEqual(3, Profile.main.totalAttempts);
            Assert.AreEqual(1700, InGameTimers.main.GetTimer("attempt_timer").secondsToEnd, 3);
            Step(29, 60f);
            Assert.AreEqual(3, Profile.main.totalAttempts);
        }

        /// <summary>With every life there, a saved countdown longer than the cooldown is dropped at the start.</summary>
        [Test]
        public void WithEveryLifeThereALongerSavedCountdownIsDropped()
        {
            // The hour-long countdown is saved before GameState starts, so the start finds it with
            // all five lives present.
            InGameTimers.main.CreateTimer("attempt_timer", 3600);
            state = MakeGameState();

            Assert.IsNotNull(state.AttemptsController);
            Assert.AreEqual(5, Profile.main.totalAttempts);
            Assert.IsNull(InGameTimers.main.GetTimer("attempt_timer"));
        }

        [Test]
        public void LivesAreBoughtForGemsAndAShortfallOpensTheQuickGemOffer()
        {
            state = MakeGameState();
            MakeRestorePopups();
            LoseLevels(5);
            // Dropping 20 gems leaves 5, short of the 10 a restore takes (25 drops to 15 later).
            // The press therefore opens the quick gem offer and changes neither lives nor gems.
            UserResources.main.ChangeCurrencyAmount(Currency.Gem, -20);
            OpenRestorePopup();

            gemsButton.onClick.Invoke();
            StepUntil(() => PopupController.main.GetPopUpWindow<FastGemBuyPopUp>().gameObject.activeSelf, 30);
            Assert.AreEqual(0, Profile.main.totalAttempts);
            Assert.AreEqual(5, UserResources.main.totalGems);

            UserResources.main.ChangeCurrencyAmount(Currency.Gem, 20);
            PopupController.main.Close("fastgemBuy");
            StepUntil(() => restorePopup.gameObject.activeSelf, 30);
            Step(10);
            gemsButton.onClick.Invoke();
            // With 25 gems the restore brings all five lives back and takes 10 gems, leaving 15.
            StepUntil(() => Profile.main.totalAttempts == 5, 120);
            Assert.AreEqual(15, UserResources.main.totalGems);
        }

        [Test]
        public void ALifeComesBackForARewardedVideoAndNotWhenNoneIsShown()
        {
            state = MakeGameState();
            MakeRestorePopups();
            LoseLevels(5);
            // With no video available the press shows the message popup and gives no life; the
            // message is closed before the popup is opened again.
            IronSource.RewardedVideoAvailable = false;
            OpenRestorePopup();
            videoButton.onClick.Invoke();
            StepUntil(() => PopupController.main.GetPopUpWindow<MessagePopup>().gameObject.activeSelf, 120);
            Assert.AreEqual(0, Profile.main.totalAttempts);
            PopupController.main.Close("message");

            IronSource.RewardedVideoAvailable = true;
            OpenRestorePopup();
            videoButton.onClick.Invoke();
            StepUntil(() => Profile.main.totalAttempts == 1, 200);
            Assert.IsFalse(state.AttemptsController.CanRestoreForVideo);
        }
    }
}
