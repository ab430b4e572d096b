using System.Linq;
using Core;
using Core.Data;
using Game;
using Game.Data.Levels;
using Game.Kitchen.Utensils;
using Game.Kitchen.Visitors;
using Game.Profiles;
using NUnit.Framework;
using UnityEngine;

namespace Tests
{
    /// <summary>Jobs: composite and automatic utensils in a built kitchen; the low-skill tables; upgrades opened by a win.</summary>
    public class KitchenGapsTests : KitchenFixture
    {
        /// <summary>The griddle cooks dough in both slots in the stove row's 2 s; a tap takes what lies under the finger.</summary>
        [Test]
        public void ATapOnTheGriddleTakesTheDishOfTheSlotUnderTheFinger()
        {
            CookOnAGriddle();
            StartKitchen();
            Step();
            var griddle = Object.FindObjectOfType<CompositCookingUtensil>();
            var slots = griddle.GetComponentsInChildren<ChildCookingUtensil>();
            var tray = Object.FindObjectOfType<Tray>();
            var bowl = Object.FindObjectOfType<IngredientBowl>();
            Tap(bowl);
            Step(2);
            Tap(bowl);
            Step(50);
            Assert.IsFalse(slots.Any(s => s.HasReadyProduct), "raw");
            StepUntil(() => slots.All(s => s.HasReadyProduct), 20);

            TapAt(griddle, slots[1].transform.position);
            StepUntil(() => !tray.isEmpty, 10);

            Assert.IsFalse(slots[1].HasReadyProduct);
            Assert.IsTrue(slots[0].HasReadyProduct);
        }

        /// <summary>The juicer pours a glass in 3 s by itself; a tap serves it to the visitor who ordered juice; once destroyed
        /// it is out of the pause.</summary>
        [Test]
        public void TheJuicerPoursByItselfAndATapServesTheVisitorWhoOrderedJuice()
        {
            Set(DataManager.Data.ById<DLevelQueue>("1"), "<FixedOrders>k__BackingField", new[] { "010201" });
            PourJuice();
            StartKitchen();
            var paid = 0;
            var waiting = 0;
            Messenger<int>.AddListener("VISITOR_PAYED", money => { paid += money; });
            Messenger.AddListener("VISITOR_WAITS", () => { waiting++; });
            var slot = Object.FindObjectOfType<AutoUtensilSlot>();
            StepUntil(() => waiting == 1);
            Assert.IsFalse(slot.isEmpty, "poured with no tap");
            Assert.AreEqual(0, paid);

            var juicer = Object.FindObjectOfType<AutoUtensil>();
            Tap(juicer);
            StepUntil(() => paid > 0, 100);

            Assert.AreEqual(4, juicer.productPrice, "the juices row's price");
            Assert.IsTrue(slot.isEmpty, "pouring the next glass");

            // A destroyed juicer's glass no longer hears the pause.
            Object.Destroy(juicer.gameObject);
            Step();
            PauseHandler.Pause();
            Assert.IsFalse(slot.isPaused);
        }

        /// <summary>Level 2 turns to its low-skill rows (4 dishes; visitors wait 25 s, not 20) at its second fail.</summary>
        [TestCase(1, 6, 20)]
        [TestCase(2, 4, 25)]
        public void AfterTheSetNumberOfFailsTheLevelUsesItsLowSkillTables(int fails, int dishes, float patience)
        {
            PlayerPrefs.SetInt("levelFails2", fails);
            CookPancakes();
            StartKitchen("2");

            Assert.AreEqual(dishes, ((IDLevel)Get(level, "level")).LevelGoal.Parameter);
            Assert.AreEqual(patience, ((System.Collections.IEnumerable)Get(level, "spawner")).Cast<Visitor>().First().waitForOrderCooldown);
        }

        /// <summary>Pancakes' plates (lock level 2) open, marked new, when level 1 is won; the pans' level 2 waits for a purchase.</summary>
        [Test]
        public void AWinOpensTheUpgradesLockedToTheNextLevelAsNew()
        {
            Assert.AreEqual(0, Profile.main.GetUpgradeLevel("plates_upgrades", KitchenId));

            GameState.main.WinLevel();

            Assert.AreEqual(1, Profile.main.GetUpgradeLevel("plates_upgrades", KitchenId));
            Assert.IsTrue(Profile.main.IsNewUpgrade("plates_upgrades", KitchenId));
            Assert.IsTrue(Profile.main.hasNewUpgrades);
            Assert.AreEqual(1, Profile.main.GetUpgradeLevel("pans_upgrades", KitchenId));
        }
    }
}
