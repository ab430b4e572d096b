/*
 * Covers cooking on the Pancakes stove, counting 30 steps as a second as the 4 * 30 below does.
 * DoughOnTheStove starts the kitchen and counts PRODUCT_SPOILED and PRODUCT_REMOVED messages. It
 * finds the stove and tray, then taps the ingredient bowl so the dough goes onto the stove. The
 * tests then check the cooking time, the spoil time, removal by double tap, pausing and the neat
 * cooking booster.
 */
using Core;
using Game;
using Game.Kitchen.Utensils;
using NUnit.Framework;
using UnityEngine;

namespace Tests
{
    /// <summary>Job: cooking utensils (the Pancakes stove: dough cooks in 2 s and spoils 4 s later, as its upgrade row says).</summary>
    public class UtensilsTests : KitchenFixture
    {
        private int spoiled, removed;
        private IndependentCookingUtensil stove;
        private Tray tray;

        private void DoughOnTheStove()
        {
            CookPancakes();
            StartKitchen();
            // Counters are reset before the listeners are added, so each test counts only its own
            // messages.
            spoiled = removed = 0;
            Messenger.AddListener("PRODUCT_SPOILED", () => { spoiled++; });
            Messenger.AddListener("PRODUCT_REMOVED", () => { removed++; });
            Step();
            stove = Object.FindObjectOfType<IndependentCookingUtensil>();
            tray = Object.FindObjectOfType<Tray>();
            Tap(Object.FindObjectOfType<IngredientBowl>());
            Step(2);
        }

        [Test]
        public void TappedDoughCooksOnTheStoveForItsTimeThenSpoilsAndADoubleTapThrowsItAway()
        {
            DoughOnTheStove();
            Tap(stove);
            // After 50 steps the dough is still raw; it must be ready within 15 more, around the 2
            // s (60 steps) cooking time.
            Step(50);
            Assert.IsFalse(stove.HasReadyProduct, "raw");
            StepUntil(() => stove.HasReadyProduct, 15);

            // Five steps short of 4 s after being ready, the product is not spoiled; ten steps
            // later it is, so it spoils at 4 s within a five-step margin.
            Step(4 * 30 - 5);
            Assert.IsFalse(stove.isSpoiled);
            Step(10);
            Assert.IsTrue(stove.isSpoiled, "spoiled 4 s after");
            Assert.AreEqual(1, spoiled);
            // One tap on a spoiled product moves nothing to the tray.
            Tap(stove);
            Step();
            Assert.IsTrue(tray.isEmpty && stove.isSpoiled, "a single tap takes nothing spoiled");
            // The second tap throws the product away, raising PRODUCT_REMOVED once.
            Tap(stove);
            Step();

            Assert.IsFalse(stove.HasReadyProduct);
            Assert.AreEqual(1, removed);
            Assert.IsTrue(tray.isEmpty);
        }

        [Test]
        public void FoodNeitherCooksWhilePausedNorSpoilsWithNeatCooking()
        {
            DoughOnTheStove();
            PauseHandler.Pause();
            // Three paused seconds, longer than the 2 s cooking time, leave the dough raw.
            Step(3 * 30);
            Assert.IsFalse(stove.HasReadyProduct);

            PauseHandler.Resume();
            StepUntil(() => stove.HasReadyProduct, 70);
            // Ten seconds with the booster, well past the 4 s spoil time, leave the product
            // unspoiled, and no spoil message is sent.
            stove.ActivateNeatCookingBooster();
            Step(10 * 30);

            Assert.IsFalse(stove.isSpoiled);
            Assert.AreEqual(0, spoiled);
        }
    }
}
