/*
 * Covers the tutorial system in the kitchen level. Each test fills the block settings with blocks
 * of dialog steps, then replaces the start scene's tutorial controller with one woken on those
 * settings. It then starts the kitchen and adds a tutorial popup wired into the popup controller.
 * The order is required: blocks must be complete before WakeTutorials, and the popup needs the
 * kitchen's PopupController.main. Progress is driven by stepping frames and simulated taps.
 * Results are read from popup visibility, pause state, tray clicks and the saved TutorialData.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using Core;
using Core.UI;
using Game;
using Game.Kitchen.Utensils;
using Game.Profiles;
using Game.Tutorial;
using Game.Tutorial.Settings;
using NUnit.Framework;
using TMPro;
using UI.Kitchen;
using UI.Tutorial;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Tests
{
    public class TutorialTests : KitchenLevelTest
    {
        /// <summary>
        /// Block settings asset each test fills before WakeTutorials hands it to the new
        /// controller.
        /// </summary>
        private TutorialBlocksSettings blocks;
        /// <summary>
        /// UI settings whose tutorials list gets one entry per step made by Shown.
        /// </summary>
        private TutorialsUISettings screens;

        [SetUp]
        public void TutorialAssets()
        {
            // Nulls the static field named instance before the fresh asset is registered below, so
            // the previous test's settings object is not left there.
            SetStatic(typeof(TutorialsUISettings), "instance", null);
            blocks = Asset<TutorialBlocksSettings>("TutorialBlocksSettings");
            screens = Asset<TutorialsUISettings>("TutorialUISettings");
            // Starts empty, so the only UI entries are the ones Shown adds in this test.
            screens.tutorials = new List<TutorialUIParameters>();
            Resources.Register("Tutorial/TutorialUISettings", screens);
            // Every step's dialog text is the key "TAP"; the first test reads "Tap anywhere" back
            // from the popup's dialog text.
            Term("Tutorial/TAP", "Tap anywhere");
        }

        /// <summary>A step shown as a dialog; it ends on a tap, or on its final event when it has one.</summary>
        private TutorialStepData Shown(string id, string finalEvent = null, bool pauses = false)
        {
            // The UI entry and the returned step data share the id, which is how a step finds its
            // dialog; all other position and hand parameters stay at their defaults.
            screens.tutorials.Add(new TutorialUIParameters
            {
                id = id, circleParameters = new TutorialPositionParameters(), handParameters = new TutorialHandParameters(),
                secondCircleParameters = new TutorialPositionParameters(), dialogParameters = new TutorialDialogParameters { isShown = true, text = "TAP" }
            });
            // With pauses set, the first test expects the game paused while the step shows and
            // resumed once it is tapped away.
            return new TutorialStepData { id = id, finalEvent = finalEvent, isGamePaused = pauses };
        }

        /// <summary>The tutorial controller of the start scene, waking with the settings the test has filled.</summary>
        private void WakeTutorials()
        {
            // Removes the controller the start scene made, so the only one left holds the test's
            // blocks.
            UnityEngine.Object.DestroyImmediate(TutorialController.main.gameObject);
            // Created inactive with blocksSettings already set, so whatever the controller does on
            // waking sees the filled settings.
            var controller = MakeInactive<TutorialController>("TutorialController", null, "blocksSettings", blocks);
            // Keeps the controller alive across the load of the kitchen scene in StartKitchen.
            UnityEngine.Object.DontDestroyOnLoad(controller.gameObject);
            controller.gameObject.SetActive(true);
        }

        /// <summary>
        /// The kitchen scene's tutorial popup (the shared kitchen scene has none yet), registered with the popup
        /// controller as it registers the popups it wakes with.
        /// </summary>
        private static TutorialPopup AddTutorialPopup()
        {
            var controller = PopupController.main;
            // Built inactive under the popup controller with its id field set to "tutorial", the
            // same key it is stored under in popupsById.
            var popup = MakeInactive<TutorialPopup>("tutorial", controller.transform, "id", "tutorial");
            Blank(popup);
            popup.Init();
            ((Dictionary<string, Popup>)Get(controller, "popupsById")).Add("tutorial", popup);
            ((Dictionary<Type, Popup>)Get(controller, "popupsByType")).Add(typeof(TutorialPopup), popup);
            // Calls the controller's non-public instance handler of the given name with the popup.
            // The four subscriptions below forward the popup's queue, open and close events to the
            // handlers of the same names.
            Action<string, Popup> call = (name, p) => typeof(PopupController).GetMethod(name, BindingFlags.Instance | BindingFlags.NonPublic).Invoke(controller, new object[] { p });
            popup.onAddedToQueue += p => call("OnAddedToQueue", p);
            popup.onRemovedFromQueue += p => call("OnRemovedFromQueue", p);
            popup.onStartOpened += () => call("OnStartOpened", popup);
            popup.onClosed += () => call("OnClosed", popup);
            return popup;
        }

        /// <summary>A tap once the popup has opened (a tap while it still opens drops the next step's popup).</summary>
        private static void TapTheScreen()
        {
            // Thirty steps let the popup finish opening before the touch.
            Step(30);
            // The touch begins for a single step and is then cleared, so it counts as one tap and
            // not a held touch.
            Input.SetTouches(new Touch { phase = TouchPhase.Began });
            Step();
            Input.SetTouches();
            // Gives the step time to close and the next step's popup time to open.
            Step(30);
        }

        /// <summary>
        /// Open means the popup's own game object is active, whatever its parents are.
        /// </summary>
        private static bool IsOpen(Popup popup) => popup.gameObject.activeSelf;

        [Test]
        public void TheFirstKitchenTutorialWalksItsStepsWithItsActionsThenIsSaved()
        {
            // Sets up the kitchen cooking pancakes, whose tray the actions below act on.
            CookPancakes();
            // Level 1 block started by KITCHEN_ACTIVATED. The action with an empty step id is
            // expected to disable tray clicks when the block starts; the action tied to "tap" is
            // expected to enable them again once that step is tapped.
            blocks.independentTutorials.Add(new IndependentTutorialBlockData
            {
                id = "pancakes", startScene = Game.Scene.Kitchen, levelId = "1", startEvent = "KITCHEN_ACTIVATED",
                steps = { Shown("tap", pauses: true), Shown("serve", "PRODUCT_TAKEN_BY_VISITOR") },
                actions =
                {
                    new TutorialActionData { name = "Game.Tutorial.Actions.DisableClickOnTray", stepId = "" },
                    new TutorialActionData { name = "Game.Tutorial.Actions.EnableClickOnTray", stepId = "tap" }
                }
            });
            WakeTutorials();
            StartKitchen();
            var popup = AddTutorialPopup();
            var tray = UnityEngine.Object.FindObjectOfType<Tray>();

            // The first step pauses the game, so the pause and the disabled tray are checked while
            // it shows.
            StepUntil(() => IsOpen(popup), 30);
            Assert.IsTrue(PauseHandler.IsPaused);
            Assert.IsTrue(tray.disableClicks);
            Assert.AreEqual("Tap anywhere", ((TextMeshProUGUI)Get(popup, "dialogText")).text);

            TapTheScreen();
            Assert.IsFalse(PauseHandler.IsPaused);
            Assert.IsFalse(tray.disableClicks);
            // The popup stays open because the "serve" step follows at once.
            Assert.IsTrue(IsOpen(popup));
            // "serve" has a final event, so a tap leaves it open and the block is not yet saved.
            TapTheScreen();
            Assert.IsTrue(IsOpen(popup));
            Assert.AreEqual(0, TutorialData.main.nextTutorialBlockNumber);

            // The final event ends the last step; the block counter moving from 0 to 1 shows that
            // the block was saved as finished.
            Messenger.Broadcast("PRODUCT_TAKEN_BY_VISITOR", MessengerMode.DONT_REQUIRE_LISTENER);
            Step(30);
            Assert.IsFalse(IsOpen(popup));
            Assert.AreEqual(1, TutorialData.main.nextTutorialBlockNumber);
        }
    
        [Test]
        public void ASituationalTutorialWaitsForItsDelayAndForNoPopupThenRunsOnce()
        {
            // Delay 2 is expected to hold the dialog for about two seconds (60 steps) after
            // PRODUCT_SPOILED.
            blocks.situationalTutorials.Add(new SituationalTutorialBlockData { id = "spoiled", situationalEvent = "PRODUCT_SPOILED", delay = 2, steps = { Shown("spoiled_tip") } });
            WakeTutorials();
            StartKitchen();
            var popup = AddTutorialPopup();

            // Opens the pause popup first, so the event arrives while another popup is showing.
            level.Pause();
            Opened<PausePopup>();
            Messenger.Broadcast("PRODUCT_SPOILED", MessengerMode.DONT_REQUIRE_LISTENER);
            // Three seconds is longer than the delay, yet no tutorial opens under the pause popup.
            Step(90);
            Assert.IsFalse(IsOpen(popup));
            Opened<PausePopup>().OnContinueButtonClicked();
            Step(30);
            // The event is sent again once the pause popup has closed.
            Messenger.Broadcast("PRODUCT_SPOILED", MessengerMode.DONT_REQUIRE_LISTENER);
            Step(30);
            // During the delay, UI touches are blocked and the dialog is not yet open.
            Assert.IsTrue(PopupController.main.blockUITouch);
            Assert.IsFalse(IsOpen(popup));
            // Thirty steps have passed already, so the dialog is expected within 60 more; once it
            // opens, touches are unblocked.
            StepUntil(() => IsOpen(popup), 60);
            Assert.IsFalse(PopupController.main.blockUITouch);
            TapTheScreen();

            Assert.IsFalse(IsOpen(popup));
            Assert.IsTrue(TutorialData.main.IsSituationalTutorialFinished("spoiled"));
            // After the block is marked finished, the same event opens nothing for three seconds.
            Messenger.Broadcast("PRODUCT_SPOILED", MessengerMode.DONT_REQUIRE_LISTENER);
            Step(90);
            Assert.IsFalse(IsOpen(popup));
        }

        [Test]
        public void ADialogTutorialStartsByIdAndAnIndependentOneOnlyOnItsLevel()
        {
            // Level "2" block with no start event; the kitchen started here does not show it.
            blocks.independentTutorials.Add(new IndependentTutorialBlockData { id = "level2", startScene = Game.Scene.Kitchen, levelId = "2", steps = { Shown("level2_tip") } });
            blocks.dialogTutorials.Add(new TutorialBlockData { id = "chef", steps = { Shown("chef_tip") } });
            WakeTutorials();
            StartKitchen();
            var popup = AddTutorialPopup();
            Step(30);
            Assert.IsFalse(IsOpen(popup));

            // Dialog blocks run only when started by id.
            TutorialController.main.StartDialogTutorialBlockByID("chef");
            StepUntil(() => IsOpen(popup), 30);
            TapTheScreen();
            Assert.IsFalse(IsOpen(popup));
            // Finishing a dialog block leaves the independent block counter at 0.
            Assert.AreEqual(0, TutorialData.main.nextTutorialBlockNumber);
        }

        [Test]
        public void SkippingFinishesEveryTutorialAndLeavesTheKitchen()
        {
            // Three blocks: one shows at once on level 1, one belongs to level 2, and one waits
            // for an event that is never sent.
            blocks.independentTutorials.Add(new IndependentTutorialBlockData { id = "first", startScene = Game.Scene.Kitchen, levelId = "1", startEvent = "KITCHEN_ACTIVATED", steps = { Shown("first_tip") } });
            blocks.independentTutorials.Add(new IndependentTutorialBlockData { id = "second", startScene = Game.Scene.Kitchen, levelId = "2", steps = { Shown("second_tip") } });
            blocks.situationalTutorials.Add(new SituationalTutorialBlockData { id = "spoiled", situationalEvent = "PRODUCT_SPOILED", steps = { Shown("spoiled_tip") } });
            WakeTutorials();
            StartKitchen();
            var popup = AddTutorialPopup();
            // This two-argument Shown takes the pause popup and a field name, not a step id; the
            // exit button is expected hidden there.
            Assert.IsFalse(Shown(PopupController.main.GetPopUpWindow<PausePopup>(), "exitBtn"));

            StepUntil(() => IsOpen(popup), 30);
            popup.OnSkipTutorial();
            // Skipping leaves the kitchen, so the test waits up to 100 steps for the active scene
            // to stop being "KitchenLevel".
            StepUntil(() => SceneManager.GetActiveScene().name != "KitchenLevel", 100);

            // Both independent blocks count as finished, including the level 2 one that never ran,
            // and so does the situational block whose event never came.
            Assert.AreEqual(2, TutorialData.main.nextTutorialBlockNumber);
            Assert.IsTrue(TutorialData.main.IsSituationalTutorialFinished("spoiled"));
        }
    }
}
