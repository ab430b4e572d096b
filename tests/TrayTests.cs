using Core;
using Game.Data.Levels;
using Game.Kitchen.Utensils;
using NUnit.Framework;
using UI.Kitchen.BoostersDialogs;
using UnityEngine;

namespace Tests
{
    /// <summary>Jobs: the tray serves a dish to the visitor who ordered it or, on a double tap, to the trash bin.</summary>
    public class TrayTests : KitchenFixture
    {
        private int waiting, removed;

        /// <summary>The level started; then the dough tapped, cooked on the stove and tapped onto the tray.</summary>
        private Tray PancakeOnTheTray()
        {
            CookPancakes();
            StartKitchen();
            waiting = removed = 0;
            Messenger.AddListener("VISITOR_WAITS", () => { waiting++; });
            Messenger.AddListener("PRODUCT_REMOVED", () => { removed++; });
            Step();
            var stove = Object.FindObjectOfType<IndependentCookingUtensil>();
            var tray = Object.FindObjectOfType<Tray>();
            Tap(Object.FindObjectOfType<IngredientBowl>());
            StepUntil(() => stove.HasReadyProduct, 100);
            Tap(stove);
            StepUntil(() => !tray.isEmpty, 10);
            return tray;
        }

        [Test]
        public void APancakeAssembledOnTheTrayGoesToTheVisitorWhoOrderedIt()
        {
            var paid = 0;
            Messenger<int>.AddListener("VISITOR_PAYED", money => { paid += money; });
            var tray = PancakeOnTheTray();
            Tap(tray);
            Step(5);
            Assert.IsFalse(tray.isEmpty, "nobody has ordered it yet");

            StepUntil(() => waiting == 1);
            Tap(tray);
            StepUntil(() => paid > 0, 100);

            Assert.IsTrue(tray.isEmpty);
            Assert.Greater(paid, 5, "the pancake's price and a tip");
            Assert.AreEqual(paid, Get(level, "currentGoalParameter"), "the money goal");
        }

        /// <summary>The second tap must come within the double-tap time of the first one, which nobody took.</summary>
        [Test]
        public void ADoubleTapSendsTheDishToTheTrashWhichFailsATrashConditionLevel()
        {
            var data = Core.Data.DataManager.Data.ById<Core.Data.Levels.DLevelData>("1");
            Set(data, "<Conditions>k__BackingField", ConditionLevel.RemoveToTrash);
            var tray = PancakeOnTheTray();

            Tap(tray);
            Step(20);
            Tap(tray);
            Step();
            Assert.IsFalse(tray.isEmpty, "too late for a double tap");
            Tap(tray);
            Step();

            Assert.IsTrue(tray.isEmpty);
            Assert.AreEqual(1, removed);
            Opened<BoosterPopup>();
            Assert.AreEqual(0, waiting);
        }
    }
}
