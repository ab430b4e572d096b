/*
 * Tests of level goals and failure conditions, run on the pancake kitchen that KitchenFixture
 * builds. Step counts frames, 30 to one second of level time, as the step counts here show. The
 * tests cover four cases: a timed level that runs short offers MoreTime and goes on, each goal's
 * money counter reacts only to its own broadcast, a spoiled dish pauses the level and offers
 * Second Chance, and a disappointed visitor with no Second Chance left ends in the repeat popup.
 * Results are read from private fields through Get, from the profile, from PauseHandler and from
 * the popup controller.
 */
using Core;
using Core.UI;
using Core.Data;
using Core.Data.Levels;
using Game;
using Game.Boosters;
using Game.Data.Levels;
using Game.Kitchen.Data;
using Game.Kitchen.Utensils;
using Game.Kitchen.Visitors;
using Game.Levels;
using Game.Profiles;
using NUnit.Framework;
using UI.Kitchen;
using UI.Kitchen.BoostersDialogs;
using UnityEngine;

namespace Tests
{
    /// <summary>Job: goals, counters and conditions of a level.</summary>
    public class GoalsTests : KitchenFixture
    {
        /// <summary>Level 2: six dishes in 60 s. Spawning stops 5 s before the end; a MoreTime booster adds 15 s.</summary>
        [Test]
        public void ATimerLevelShortOfItsDishesGoalOffersMoreTimeAndGoesOn()
        {
            CookPancakes();
            StartKitchen("2");
            // The count before the popup, so the test can check that applying it spends exactly
            // one.
            var moreTime = Profile.main.GetTotalBoostersOf(Booster.MoreTime);

            // 54 s in, which is still before the 55 s point where spawning stops.
            Step(54 * 30);
            Assert.IsFalse((bool)Get(level, "_isEnd"));
            // 3 more seconds reach 57 s, past the 55 s cut-off, so _isEnd turns true.
            Step(3 * 30);
            Assert.IsTrue((bool)Get(level, "_isEnd"), "no more visitors in the last 5 s");
            // 5 more seconds reach 62 s, past the 60 s end with the goal unmet, so the booster
            // popup opens.
            Step(5 * 30);
            // OnApply is called directly, as if the player had accepted.
            Opened<BoosterPopup>().OnApply();

            Assert.AreEqual(moreTime - 1, Profile.main.GetTotalBoostersOf(Booster.MoreTime));
            Assert.IsFalse(PauseHandler.IsPaused);
            // Applying clears the end flag, so visitors spawn again during the 15 extra seconds.
            Assert.IsFalse((bool)Get(level, "_isEnd"));
            // 14 of the 15 added seconds have passed, so the popup must still be closed.
            Step(14 * 30);
            Assert.IsFalse(PopupController.main.GetPopUpWindow<BoosterPopup>().isActiveAndEnabled);
            // Opened steps on until the popup shows again, after the added time runs out.
            Opened<BoosterPopup>();
        }

        /// <summary>Pancakes pay 5 coins a like or a dish, times the price factor (1.5 with the MasterChef), truncated.</summary>
        [Test]
        public void EachGoalCountsItsOwnEventsAndLikesOrDishesTurnIntoCoins()
        {
            LoadConfigData();
            var pancakes = DataManager.Data.ById<DKitchenJson>("Pancakes");
            // Each call makes its own goal for the pancakes kitchen with a target of 10 and takes
            // that goal's money counter.
            IGoalMoneyCounter Counter(LevelGoalType type) =>
                LevelGoal.GetLevelGoal(new LevelParam<LevelGoalType> { Type = type, Parameter = 10 }, pancakes).GetMoneyCounter();
            var money = Counter(LevelGoalType.Money);
            var likes = Counter(LevelGoalType.Likes);
            var dishes = Counter(LevelGoalType.Products);
            // Set after the counters exist, and read when likes or dishes are turned into coins.
            Visitor.PriceFactor = 1.5f;

            Messenger<int>.Broadcast("VISITOR_PAYED", 12, MessengerMode.DONT_REQUIRE_LISTENER);
            Messenger<int>.Broadcast("VISITOR_LIKED", 3, MessengerMode.DONT_REQUIRE_LISTENER);
            Messenger<int>.Broadcast("PRODUCT_TAKEN_AMOUNT", 1, MessengerMode.DONT_REQUIRE_LISTENER);
            // The like broadcast after StopCounting must leave the likes counter at its earlier
            // value.
            likes.StopCounting();
            Messenger<int>.Broadcast("VISITOR_LIKED", 3, MessengerMode.DONT_REQUIRE_LISTENER);

            // Money takes the 12 paid as it is. Likes: 3 × 5 × 1.5 = 22.5, truncated to 22 (the
            // stopped second broadcast would have made 45). Dishes: 1 × 5 × 1.5 = 7.5, truncated
            // to 7.
            Assert.AreEqual(12, money.EarnedMoney);
            Assert.AreEqual(22, likes.EarnedMoney);
            Assert.AreEqual(7, dishes.EarnedMoney);
        }

        /// <summary>Level 1 set to fail on spoiled or trashed food: the stove's dough spoils 4 s after it is cooked.</summary>
        [Test]
        public void ASpoiledDishFailsTheLevelAndASecondChanceSendsItToTheTrash()
        {
            // Writes the auto-property's backing field, joining the two condition flags with a
            // bitwise OR.
            Set(DataManager.Data.ById<DLevelData>("1"), "<Conditions>k__BackingField", ConditionLevel.Spoiled | ConditionLevel.Dissapointed);
            CookPancakes();
            StartKitchen();
            var removed = 0;
            // Counts removals so the test can check that the second chance throws away exactly one
            // product.
            Messenger.AddListener("PRODUCT_REMOVED", () => { removed++; });
            Step();
            var stove = Object.FindObjectOfType<IndependentCookingUtensil>();
            // The tap puts dough on the stove; the 8 s limit covers cooking plus the 4 s until it
            // spoils.
            Tap(Object.FindObjectOfType<IngredientBowl>());
            StepUntil(() => stove.isSpoiled, 8 * 30);
            // A failed condition pauses the game while the booster popup is offered.
            Assert.IsTrue(PauseHandler.IsPaused);

            Opened<BoosterPopup>().OnApply();
            Step(30);

            // Applying Second Chance spent one, leaving 2.
            Assert.AreEqual(2, Profile.main.GetTotalBoostersOf(Booster.SecondChance));
            Assert.IsFalse(stove.HasReadyProduct);
            Assert.AreEqual(1, removed);
            Assert.IsFalse(PauseHandler.IsPaused);
            Assert.IsFalse(PopupController.main.GetPopUpWindow<BoosterPopup>().isActiveAndEnabled, "asked once");
        }

        /// <summary>Level 3 fails on a disappointed visitor; with no Second Chance and continues opening later, it is lost.</summary>
        [Test]
        public void AFailedConditionWithNoSecondChanceToOfferLosesTheLevel()
        {
            CookPancakes();
            StartKitchen("3");
            // The continue unlock is moved past level 3, so no continue can be offered here.
            GlobalSettings.main.continueBoostersLevelUnlock = "7";
            // Adds minus the current count, which brings the Second Chance total to zero.
            Profile.main.AddBooster(Booster.SecondChance, -Profile.main.GetTotalBoostersOf(Booster.SecondChance));
            // Losing the level must cost exactly one attempt.
            var lives = Profile.main.totalAttempts;
            Step();

            // Broadcast directly, as a visitor running out of patience would.
            Messenger.Broadcast("VISITOR_DISSAPOINTED", MessengerMode.DONT_REQUIRE_LISTENER);

            Opened<RepeatLevelPopup>();
            Assert.AreEqual(lives - 1, Profile.main.totalAttempts);
            Assert.IsFalse(PopupController.main.GetPopUpWindow<BoosterPopup>().isActiveAndEnabled);
        }
    }
}
