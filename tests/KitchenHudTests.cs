/*
 * Drives a started kitchen level through messenger broadcasts, calls on the visitor spawn point
 * and popup buttons, then reads the HUD's texts, sprites and active flags. Each test starts the
 * kitchen first, because level and hud are read from the started level. Combos are driven by
 * repeated ProductTaken calls, and their rewards also count toward the goal.
 */
using Core;
using Core.UI;
using Game;
using Game.Boosters;
using Game.Kitchen.Visitors;
using Game.Levels;
using Game.Profiles;
using NUnit.Framework;
using UI.Kitchen;
using UI.Kitchen.BoostersDialogs;
using UnityEngine;
using UnityEngine.UI;

namespace Tests
{
    /// <summary>Jobs: the kitchen HUD, the in-level boosters and the combos.</summary>
    public class KitchenHudTests : KitchenLevelTest
    {
        /// <summary>
        /// Both read the displayed strings, so the assertions compare formatted text such as "1 /
        /// 6" rather than numbers.
        /// </summary>
        private string Goal => hud.goalBar.goalValue.text;
        private string Counter => hud.counterBar.counterValue.text;

        /// <summary>
        /// Level 2 is timed: the counter starts at 60 with the timer sprite, and the goal counts up
        /// to 6.
        /// </summary>
        [Test]
        public void TheHudFollowsTheGoalTheTimerAndFlashesRedInTheLastSeconds()
        {
            CookPancakes();
            StartKitchen("2");
            var red = (Image)Get(Get(hud, "redScreenEffect"), "Effect");
            Assert.AreEqual("0 / 6", Goal);
            Assert.AreEqual("60", Counter);
            Assert.AreSame(hud.counterBar.timerSprite, hud.counterBar.counterIcon.sprite);
            Assert.IsFalse(hud.conditionsBar.gameObject.activeSelf);

            Messenger<int>.Broadcast("PRODUCT_TAKEN_AMOUNT", 1, MessengerMode.DONT_REQUIRE_LISTENER);
            Assert.AreEqual("1 / 6", Goal);
            // The 15 steps after reaching 11 give a flash time to appear, so a zero alpha there
            // shows it has not started; the same wait after 10 shows that it has.
            StepUntil(() => Counter == "11", 1600);
            Step(15);
            Assert.AreEqual(0f, red.color.a);
            StepUntil(() => Counter == "10", 40);
            Step(15);
            Assert.Greater(red.color.a, 0f);
        }

        /// <summary>
        /// Level 3 carries a condition: the conditions bar shows the disappointed sprite, and the
        /// counter switches to the visitors sprite.
        /// </summary>
        [Test]
        public void ALevelWithAConditionShowsItsIconAndBorders()
        {
            CookPancakes();
            StartKitchen("3");

            Assert.IsTrue(hud.conditionsBar.gameObject.activeSelf);
            Assert.AreSame(hud.conditionsBar.disappointed, hud.conditionsBar.conditionIcon.sprite);
            Assert.AreSame(hud.counterBar.visitorsSprite, hud.counterBar.counterIcon.sprite);
            Assert.AreEqual("0 / 5", Goal);
        }

        [Test]
        public void ABoosterPickedInThePauseWorksFromContinueAndShowsInTheHud()
        {
            CookPancakes();
            StartKitchen();
            var pause = PopupController.main.GetPopUpWindow<PausePopup>();
            var items = BoosterItems(pause);
            new GameObject("Slot", typeof(RectTransform)).transform.SetParent(hud.boostersBar.boosterPositions, false);
            Unlock(Booster.MasterChef);
            Profile.main.AddBooster(Booster.MasterChef, 1);

            // Picking only marks the item in use; the price factor stays 1 until Continue applies
            // the booster, and then it is 2 and the one owned MasterChef is spent.
            level.Pause();
            Opened<PausePopup>().OnBoosterClicked(items[2]);
            Assert.IsTrue(Shown(items[2], "inUseIcon"));
            Assert.AreEqual(1f, Visitor.PriceFactor);
            pause.OnContinueButtonClicked();

            Assert.AreEqual(2f, Visitor.PriceFactor);
            Assert.AreEqual(0, Profile.main.GetTotalBoostersOf(Booster.MasterChef));
            Assert.IsTrue(hud.boostersBar.masterChefBooster.gameObject.activeSelf);
            level.Pause();
            Opened<PausePopup>().OnBoosterClicked(items[2]);
            pause.OnContinueButtonClicked();
            Assert.AreEqual(0, Profile.main.GetTotalBoostersOf(Booster.MasterChef));
        }

        /// <summary>
        /// JazzBand is unlocked but not given to the profile, so its click swaps the pause for the
        /// buy popup; MasterChef stays locked, so its click leaves the pause open.
        /// </summary>
        [Test]
        public void AnUnownedBoosterInThePauseOffersItsPackAndALockedOneDoesNothing()
        {
            StartKitchen();
            var pause = PopupController.main.GetPopUpWindow<PausePopup>();
            var items = BoosterItems(pause);
            Unlock(Booster.JazzBand);

            level.Pause();
            Opened<PausePopup>().OnBoosterClicked(items[2]);
            Step(30);
            Assert.IsTrue(pause.gameObject.activeSelf);
            pause.OnBoosterClicked(items[1]);
            var buy = Opened<BoosterPopup>();
            Assert.IsFalse(pause.gameObject.activeSelf);
            buy.OnClose();
            Opened<PausePopup>();
        }

        /// <summary>
        /// Serving 10 misses level 1's goal, which opens the continue offer; applying it spends one
        /// owned MoreVisitors and resumes with the counter at 2.
        /// </summary>
        [Test]
        public void TheOwnedContinueBoosterBringsMoreVisitorsAndOneBoughtForGemsToo()
        {
            CookPancakes();
            StartKitchen();
            VisitorsServed(10);

            Opened<BoosterPopup>().OnApply();
            Step(30);
            Assert.AreEqual(2, Profile.main.GetTotalBoostersOf(Booster.MoreVisitors));
            Assert.AreEqual("2", Counter);
            Assert.IsFalse(PauseHandler.IsPaused);

            // Dropping the two boosters that are left and sending two arrivals and departures ends
            // the continued level the same way. With none owned, the first apply costs 12 gems and
            // the offer opens again; applying that one resumes play.
            Profile.main.AddBooster(Booster.MoreVisitors, -2);
            var gems = UserResources.main.totalGems;
            for (var i = 0; i < 2; i++) Messenger.Broadcast("VISITOR_WAITS", MessengerMode.DONT_REQUIRE_LISTENER);
            for (var i = 0; i < 2; i++) Messenger.Broadcast("VISITOR_LEAVED", MessengerMode.DONT_REQUIRE_LISTENER);
            Opened<BoosterPopup>().OnApply();
            Step(30);
            Assert.AreEqual(gems - 12, UserResources.main.totalGems);
            Opened<BoosterPopup>().OnApply();
            Step(30);
            Assert.AreEqual("2", Counter);
            Assert.IsFalse(PauseHandler.IsPaused);
        }

        /// <summary>
        /// ProductTaken returns -1 until the third dish in a chain, which returns 3; the 60 steps
        /// between the first two dishes do not break the chain.
        /// </summary>
        [Test]
        public void ThreeDishesInAChainPayTheComboWhichEndsAfterItsTime()
        {
            CookPancakes();
            StartKitchen();
            Step();
            var point = Object.FindObjectOfType<VisitorSpawnPoint>();

            Assert.AreEqual(-1, point.ProductTaken());
            Step(60);
            Assert.AreEqual(-1, point.ProductTaken());
            Assert.AreEqual(3, point.ProductTaken());
            Assert.AreEqual("3", hud.comboBar.levelField.text);
            // The combo's reward of 5 already counts in the goal, so VisitorsServed(25) brings it
            // to 30 and a win, and the earned coins come to 5 + 25 = 30.
            Assert.AreEqual("5 / 30", Goal);
            StepUntil(() => !hud.comboBar.levelField.gameObject.activeSelf, 70);

            Assert.AreEqual(-1, point.ProductTaken());
            VisitorsServed(25);
            Opened<VictoryPopup>().Close();
            StepUntil(() => GameState.main.LastResult.IsLevelCompleted, 100);
            Assert.AreEqual(30, GameState.main.LastResult.EarnedCoins);
        }

        /// <summary>
        /// Rewards grow by 5 per combo level: 5, 10 and 15 for the third to fifth dishes. The sixth
        /// dish starts over at level 1 and returns -1.
        /// </summary>
        [Test]
        public void TheComboPaysMoreUpToFiveThenStartsOverAndWaitsWhilePaused()
        {
            CookPancakes();
            StartKitchen();
            Step();
            var point = Object.FindObjectOfType<VisitorSpawnPoint>();
            var paid = new System.Collections.Generic.List<int>();
            Messenger<int>.AddListener("COMBO_REWARD_PAYED", paid.Add);

            for (var i = 0; i < 5; i++) point.ProductTaken();
            Assert.AreEqual(-1, point.ProductTaken());
            Assert.AreEqual("1", hud.comboBar.levelField.text);
            CollectionAssert.AreEqual(new[] { 5, 10, 15 }, paid);

            // While paused, the combo bar stays up through 150 steps; its time runs out only after
            // Continue.
            level.Pause();
            Step(150);
            Assert.IsTrue(hud.comboBar.levelField.gameObject.activeSelf);
            Opened<PausePopup>().OnContinueButtonClicked();
            StepUntil(() => !hud.comboBar.levelField.gameObject.activeSelf, 100);
        }
    }
}
