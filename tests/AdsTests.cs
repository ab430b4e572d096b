/*
 * Tests the rewarded-video flow on the victory popup. SetUp loads the Start scene, runs
 * CraftAdManager's ad setup, moves on to the city scene and gives the kitchen sound controller an
 * audio pack; each test then builds a VictoryPopup from its serialized fields and checks the video
 * button's visibility, the income after a video and the "videoads" analytics event. TearDown turns
 * rewarded video availability back on and clears the reported events, as both are static and would
 * otherwise carry into the next test.
 */
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using BE;
using Core.Analytics.Metrica;
using Core.UI;
using Game.Audio;
using Meta.Levels;
using NUnit.Framework;
using Scripts.CraftIronSource;
using TMPro;
using UI;
using UI.Kitchen;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace Tests
{
    public class AdsTests : GameTest
    {
        [SetUp]
        public void StartTheGameWithItsAdManager()
        {
            // Cleared first so the later Single and IsEmpty checks on "videoads" see only this
            // test's events.
            AppMetrica.ClearReportedEvents();
            // What the engine runs once the first scene has loaded; then the game goes on to the city.
            SceneManager.LoadScene("Start");
            Step();
            // The method is static and non-public, so it is reached by reflection; Invoke takes
            // null for the static target and null for its empty argument list.
            typeof(CraftAdManager).GetMethod("InitAdAfterLoadScene", BindingFlags.Static | BindingFlags.NonPublic).Invoke(null, null);
            Step(2);
            SceneManager.LoadScene("CityMetaScene");
            Step();
            // CreateInstance does not deserialize anything, so OnAfterDeserialize is run by hand
            // before the pack goes into the controller's private audioPack field.
            var pack = ScriptableObject.CreateInstance<KitchenAudioPack>();
            pack.OnAfterDeserialize();
            Set(Make<KitchenSoundController>("GameSounds"), "audioPack", pack);
        }

        [TearDown]
        public void Restore()
        {
            IronSource.RewardedVideoAvailable = true;
            AppMetrica.ClearReportedEvents();
        }

        /// <summary>The victory popup as its prefab holds it.</summary>
        private static VictoryPopup MakeVictoryPopup(Transform parent)
        {
            var income = Make<TextMeshBENumber>("Income");
            var effect = new FlyVictoryCoinsEffect();
            Set(effect, "curve", Make<BezierCurve>("Curve"));
            var coin = new GameObject("Coin");
            coin.SetActive(false);
            // The popup is built inactive with its fields given as name and value pairs, and
            // activated only once all of them are set.
            var popup = MakeInactive<VictoryPopup>("VictoryPopup", parent, "id", "victory", "incomeField", income, "videoRewardBtn", Make<Button>("VideoButton"),
                "coinsPrefab", coin, "parentCoin", new GameObject("Coins").transform, "coinsFlyEffect", effect);
            popup.gameObject.SetActive(true);
            return popup;
        }

        private static TextMeshBENumber Income(VictoryPopup popup)
        {
            // Get reads the private field by name; the cast matches the type MakeVictoryPopup
            // stored there.
            return (TextMeshBENumber)Get(popup, "incomeField");
        }

        private static Button VideoButton(VictoryPopup popup)
        {
            return (Button)Get(popup, "videoRewardBtn");
        }

        [Test]
        public void TheVictoryVideoPlaysAndItsRewardFliesIntoTheIncome()
        {
            var popup = MakeVictoryPopup(null);
            popup.UpdateUI(50, true, null);
            Assert.IsTrue(VideoButton(popup).gameObject.activeSelf);

            popup.ShowRewardVideo();
            // Steps until the income, 50 from UpdateUI, reaches 150 as the reward arrives, giving
            // it up to 300 steps.
            StepUntil(() => Income(popup).Value == 150, 300);

            // Once the video has been watched the popup hides its button.
            Assert.IsFalse(VideoButton(popup).gameObject.activeSelf);
            // Single requires exactly one "videoads" event; its per-level parameters sit in a
            // nested dictionary under "lvl1".
            var watched = (IDictionary<string, object>)AppMetrica.ReportedEvents.Single(e => e.Name == "videoads").Parameters["lvl1"];
            Assert.AreEqual(VideoReward.lvlWinDoubleCoins, watched["type"]);
        }

        [Test]
        public void WithoutAVideoTheButtonIsHiddenAndAFailedShowSaysTryLater()
        {
            // The controller stays inactive until its message popup child and the victory popup
            // exist, and is activated last.
            var controller = MakeInactive<PopupController>("Popups", null);
            var message = MakeInactive<MessagePopup>("MessagePopup", controller.transform, "id", "message", "animatorType", PopupAnimationType.Simple,
                "message", Make<TextMeshProUGUI>("Text"), "buttonText", Make<TextMeshProUGUI>("ButtonText"));
            // The title label hangs under its own TitleBar object rather than under the popup.
            Set(message, "tittleLabel", Make<TextMeshProUGUI>("Title", new GameObject("TitleBar").transform));
            message.gameObject.SetActive(true);
            var popup = MakeVictoryPopup(null);
            controller.gameObject.SetActive(true);

            popup.UpdateUI(50, true, null);
            Assert.IsTrue(VideoButton(popup).gameObject.activeSelf);
            // The same UpdateUI call now hides the button, so visibility is read from availability
            // on each call; TearDown sets it back to true.
            IronSource.RewardedVideoAvailable = false;
            popup.UpdateUI(50, true, null);
            Assert.IsFalse(VideoButton(popup).gameObject.activeSelf);

            popup.ShowRewardVideo();
            // A failed show opens the message popup instead of playing; up to 300 steps are
            // allowed for that.
            StepUntil(() => message.gameObject.activeSelf, 300);
            Assert.AreEqual("TRY_WATCH_REWARD_VIDEO_LATER", ((TextMeshProUGUI)Get(message, "message")).text);
            // A failed video leaves the income at its 50 and reports no "videoads" event.
            Assert.AreEqual(50, Income(popup).Value);
            CollectionAssert.IsEmpty(AppMetrica.ReportedEvents.Where(e => e.Name == "videoads"));
        }
    }
}
