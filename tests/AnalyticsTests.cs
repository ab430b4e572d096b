/*
 * Checks the analytics reports sent through the AppMetrica and Facebook SDK classes: loading
 * events timed across a scene switch, the copies posted to the game's server, screen and button
 * events, level win and fail totals, and Facebook activation and purchase events. Each test starts
 * with empty event records and an error collector on Application.logMessageReceived, and TearDown
 * unhooks it, turns paid test purchases off and clears the records again. Restart imitates a new
 * launch of the game within one test.
 */
using System.Collections.Generic;
using System.Linq;
using Core;
using Core.Analytics;
using Core.Analytics.Metrica;
using Core.Analytics.Metrica.Data;
using Core.Data.Levels;
using Facebook.Unity;
using Game.Profiles;
using Game.Timing;
using Newtonsoft.Json;
using NUnit.Framework;
using Scripts.UI;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Purchasing;
using UnityEngine.SceneManagement;

namespace Tests
{
    public class AnalyticsTests : GameTest
    {
        /// <summary>
        /// Message text of each Error or Exception log during the current test; emptied in SetUp.
        /// </summary>
        private readonly List<string> errors = new List<string>();

        [SetUp]
        public void ClearRecords()
        {
            errors.Clear();
            AppMetrica.ClearReportedEvents();
            FB.ClearLoggedEvents();
            // Added in SetUp and removed in TearDown; without the removal each further test would
            // add another handler and count each error twice.
            Application.logMessageReceived += OnLog;
        }

        [TearDown]
        public void Restore()
        {
            Application.logMessageReceived -= OnLog;
            // Only the Facebook purchase test turns paying on; resetting here keeps later
            // purchases in other tests unpaid.
            UnityPurchasing.testPaysPurchases = false;
            AppMetrica.ClearReportedEvents();
            FB.ClearLoggedEvents();
        }

        private void OnLog(string condition, string stackTrace, LogType type)
        {
            // Warnings and plain logs are ignored, so only failures such as "POST ERROR" are
            // counted.
            if (type == LogType.Error || type == LogType.Exception) errors.Add(condition);
        }

        /// <summary>
        /// Reads analytics.dat anew and lets the play-time clock init the loading events, as AnalyticsData's static
        /// constructor does at a start (invoking that constructor again does not replace AnalyticsData.main).
        /// </summary>
        /// <summary>A new start over the same saves.</summary>
        private static void Restart()
        {
            // Nothing here touches PlayerPrefs or files; a test that wants a fresh start deletes
            // them itself first.
            PlayerLoop.Reset();
            ResetGameStatics();
        }

        private static string[] Names()
        {
            // Event names in the order they were reported, used to count events.
            return AppMetrica.ReportedEvents.Select(e => e.Name).ToArray();
        }

        [Test]
        public void TheFirstLoadIsTimedAcrossTheSceneSwitchAndTheServerCopyFailsWithoutStoppingTheGame()
        {
            // The Start scene consists only of a LoadingEventsMonitor, so the first loading event
            // comes from it alone.
            SceneManager.RegisterScene("Start", () => Make<LoadingEventsMonitor>());
            SceneManager.LoadScene(0);
            Step();
            // Right after the start the first-run entry holds just "starts".
            CollectionAssert.AreEqual(new object[] { "starts" }, (IEnumerable<object>)Sub("loading", "first-run"));
            // The first reported event carries the device id and a request id that is not empty.
            var ids = AppMetrica.ReportedEvents[0].Parameters;
            Assert.AreEqual(SystemInfo.deviceUniqueIdentifier, ids["X-Device-Id"]);
            Assert.IsNotEmpty((string)ids["X-Request-Id"]);

            // These 30 steps plus the one after the scene switch are the 31 frames timeok is
            // expected to equal.
            Step(30);
            SceneManager.LoadScene("CityMetaScene");
            Step();

            var ok = ((IEnumerable<object>)Sub("loading", "first-run")).ToList();
            Assert.AreEqual("ok", ok[0]);
            Assert.AreEqual(31 * Frame, (float)((IDictionary<string, object>)ok[1])["timeok"], 1e-4);
            // The first start of the game counts as loading number 1.
            Assert.AreEqual(1, AnalyticsData.main.startLoadingNumber);
            // After the switch to the city scene no monitor is left.
            Assert.IsNull(Object.FindObjectOfType<LoadingEventsMonitor>());

            // Each event's copy goes to the game's analytics server, which is not on this machine.
            StepUntil(() => errors.Count(e => e == "POST ERROR") == 2, 300);
            // A few more steps after both failed posts, then a level event shows reporting still
            // goes on.
            Step(5);
            MetricaAnalyticsManager.main.levelAnalyticsSender.SendLevelLoadedEvent();
            CollectionAssert.AreEqual(new object[] { "loadingOk" }, (IEnumerable<object>)Sub("lvlstart", "lvl1"));
        }

        [Test]
        public void WithTheHostsRedirectedEachEventsCopyIsPostedToTheServerStandIn()
        {
            // The redirected server is disposed at the end of the using block, after the checks.
            using (var server = RedirectedServer())
            {
                UIAnalyticsController.main.AddScreen(new GameObject("CityHUD", typeof(RectTransform)).transform);
                UIAnalyticsController.main.AddScreen(new GameObject("LevelPopup", typeof(RectTransform)).transform);
                // Each added screen sends one event, so two posts are awaited.
                StepUntilAnswered(() => server.Count("POST", "/api/trash/logs/") == 2);
                Step(5);
                // Re-checked after five more steps so that a late extra post would fail the test;
                // no errors means no "POST ERROR".
                Assert.AreEqual(2, server.Count("POST", "/api/trash/logs/"));
                CollectionAssert.IsEmpty(errors);
            }
        }

        [Test]
        public void AReturningPlayerSendsNoLoadingEventsAndTheSecondRunHasItsOwnKey()
        {
            // A stored play time makes this start a returning player's, for which the monitor
            // removes itself.
            PlayerPrefs.SetString("GAME_DURATION", "60000");
            Restart();
            var monitor = Make<LoadingEventsMonitor>();
            Step();
            // Unity's == treats a destroyed component as null, which Assert.IsNull would not.
            Assert.IsTrue(monitor == null);

            MetricaAnalyticsManager.main.loadingAnalyticsSender.SendLoadingStepEvent("profile ok");
            CollectionAssert.IsEmpty(Names());

            // Deleting the prefs and analytics.dat before Restart makes the next start a fresh
            // one.
            PlayerPrefs.DeleteAll();
            System.IO.File.Delete(System.IO.Path.Combine(dataPath, "analytics.dat"));
            Restart();
            // With loading marked done, later loading steps are reported under "second-run"
            // instead of "first-run".
            AnalyticsData.main.SetLoadingDone();
            MetricaAnalyticsManager.main.loadingAnalyticsSender.SendLoadingStepEvent("profile ok");
            Assert.AreEqual("profile ok", ((IDictionary<string, object>)Sub("loading", "second-run"))["step"]);
        }

        [Test]
        public void ScreenChangesAndButtonClicksAreReportedWithTheirReason()
        {
            var hud = new GameObject("CityHUD", typeof(RectTransform)).transform;
            var popup = new GameObject("LevelPopup", typeof(RectTransform)).transform;
            UIAnalyticsController.main.AddScreen(hud);
            var play = Make<AnalyticsButton>("PlayButton", hud);
            play.onClick.AddListener(() => UIAnalyticsController.main.AddScreen(popup));
            var settings = Make<AnalyticsButton>("SettingsButton", hud);

            // A new PointerEventData has button Left, the enum's first value, so the click passes
            // the left-button check.
            play.OnPointerClick(new PointerEventData(EventSystem.current));
            var opened = (IDictionary<string, object>)Sub("ui", "lvl1");
            Assert.AreEqual(new object[] { "CityHUD", "LevelPopup", "button", "PlayButton", 1 },
                new[] { opened["prev"], opened["screen"], opened["reason"], opened["name"], opened["attemp"] });
            // The listener opens the popup during the click, so the screen event carries the
            // button's name and reason and no separate button event is added.
            Assert.AreEqual(2, Names().Length, "the HUD, then the popup opened by the button; no extra button event");

            UIAnalyticsController.main.CloseScreen(popup);
            var closed = (IDictionary<string, object>)Sub("ui", "lvl1");
            // Closing the top screen falls back to the one below, with reason "auto".
            Assert.AreEqual(new object[] { "LevelPopup", "CityHUD", "auto" }, new[] { closed["prev"], closed["screen"], closed["reason"] });
            settings.OnPointerClick(new PointerEventData(EventSystem.current));
            var clicked = (IDictionary<string, object>)Sub("ui", "lvl1");
            // A click that opens no screen is still reported, with CityHUD as both prev and
            // screen.
            Assert.AreEqual(new object[] { "CityHUD", "CityHUD", "button", "SettingsButton" },
                new[] { clicked["prev"], clicked["screen"], clicked["reason"], clicked["name"] });

            UIAnalyticsController.main.AddScreen(popup);
            UIAnalyticsController.main.CloseScreen(hud);
            // Four events so far plus the popup added again make five; closing the HUD beneath it
            // adds none.
            Assert.AreEqual(5, Names().Length, "a screen below the top closes silently");
            UIAnalyticsController.main.CloseScreen(popup);
            Assert.AreEqual(5, Names().Length, "so does the last screen");
        }

        [Test]
        public void LevelWinAndFailEventsCarryTheRunAndThePlayersTotals()
        {
            // Newtonsoft accepts the single quotes; Level "3" is why the events are keyed "lvl3".
            var level = JsonConvert.DeserializeObject<DLevelData>(
                "{'Level':'3','Conditions':'Spoiled','LevelGoal':{'Parameter':300,'Type':'Money'},'ProductsCount':12,'KitchenID':'burgers'}");
            // The run earned 30 coins, so the win reports the player's total plus 30 while the
            // fail reports the total alone.
            var run = new MetricaLevelData(level, null) { coinsEarned = 30 };
            // One added try makes the reported attempt 2.
            AnalyticsData.main.AddTry();

            MetricaAnalyticsManager.main.levelAnalyticsSender.SendWinLevelEvent(run);
            MetricaAnalyticsManager.main.levelAnalyticsSender.SendFailLevelEvent(run);

            var win = (IDictionary<string, object>)Sub("lvlwin", "lvl3");
            var fail = (IDictionary<string, object>)Sub("lvlfail", "lvl3");
            // The goal type and the conditions joined, as the event reports them.
            Assert.AreEqual("Money ,Spoiled", win["type"]);
            Assert.AreEqual(300, win["goal"]);
            Assert.AreEqual(UserResources.main.totalCoins + 30, win["coins"]);
            Assert.AreEqual(2, win["attemp"]);
            Assert.AreEqual(Profile.main.totalAttempts, win["lives"]);
            // The fail counts one more life than the win over the same totals.
            Assert.AreEqual(Profile.main.totalAttempts + 1, fail["lives"]);
            Assert.AreEqual(UserResources.main.totalCoins, fail["coins"]);
        }

        [Test]
        public void FacebookGetsTheAppActivationLevelEventsAndPaidPurchases()
        {
            var facebook = FacebookAnalyticsManager.main;
            // Activated once when the manager starts.
            Assert.AreEqual(1, FB.ActivateAppCalls);
            PlayerLoop.SendApplicationPause(true);
            PlayerLoop.SendApplicationPause(false);
            // The pause itself does not activate; only the resume does.
            Assert.AreEqual(2, FB.ActivateAppCalls, "activated again on coming back only");

            facebook.LevelStarted("4");
            Assert.AreEqual("4", FB.LoggedEvents.Single(e => e.Name == "LevelStarted").Parameters["levelNumber"]);

            var settings = ScriptableObject.CreateInstance<InappSettings>();
            settings.inapps = new List<InappParameters> { new InappParameters { id = "gems_small", googleStoreId = "com.game.gems_small", type = Currency.Gem, itemAmount = 50 } };
            var iap = MakeInactive<IAPManager>("IAPManager", null, "inappSettings", settings);
            iap.gameObject.SetActive(true);
            // Purchasing initializes within at most ten steps.
            StepUntil(() => iap.isInitialized, 10);
            iap.BuyProductBy("gems_small");
            Step(2);
            // With paying off the purchase does not complete and nothing is logged to Facebook.
            Assert.IsFalse(FB.LoggedEvents.Any(e => e.Name == FB.LoggedEvent.PurchaseName), "an unpaid purchase is not logged");

            UnityPurchasing.testPaysPurchases = true;
            iap.BuyProductBy("gems_small");
            Step(2);
            var purchase = FB.LoggedEvents.Single(e => e.Name == FB.LoggedEvent.PurchaseName);
            Assert.AreEqual(0.99f, purchase.ValueToSum);
            Assert.AreEqual("USD", purchase.Currency);
            Assert.AreEqual("gems_small", purchase.Parameters[AppEventParameterName.ContentID]);
            Assert.AreEqual(50, purchase.Parameters[AppEventParameterName.NumItems]);
            // The level number is sent as a string, here the player's current level 1.
            Assert.AreEqual("1", purchase.Parameters["levelNumber"]);
        }
    }
}
