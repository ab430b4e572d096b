/*
 * Covers kitchen upgrades: buying the first Pancakes upgrade row, paying for a shortfall with
 * gems, and the row's locked and opened states. A buy popup is assembled by setting its private UI
 * fields through reflection. The row's upgrade behaviour comes from the game state's upgrades
 * controller. Tests set coins and gems to exact amounts by adding the difference from the current
 * totals. They then check the balances, the level saved in the profile and which behaviour class
 * the row has.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using Game;
using Game.Kitchen.Upgrades;
using Game.Kitchen.Upgrades.Behaviour;
using Game.Kitchen.Utensils;
using Game.Profiles;
using NUnit.Framework;
using TMPro;
using UI;
using UI.City.Upgrades;
using UnityEngine;
using UnityEngine.UI;

namespace Tests
{
    /// <summary>Job: kitchen upgrades (Pancakes' pans: level 1 opened with the kitchen, level 2 for 50 coins after level 2).</summary>
    public class UpgradesTests : CityPopupsTest
    {
        [SetUp]
        public void LoadIcons()
        {
            // Gives the icon provider an upgrade icon collection with an empty list in place of a
            // loaded asset.
            var icons = ScriptableObject.CreateInstance<IconsCollection>();
            icons.UpgradesIcons = new List<Sprite>();
            Set(IconsCollectionProvider.main, "_collection", icons);
        }

        private BuyUpgradePopup AddBuyPopup()
        {
            var popup = AddPopup<BuyUpgradePopup>("buyUpgrade");
            var t = popup.transform;
            // Builds an instance of the declared type of goldPriceView with a price text and an
            // icon; it is used for both the gold and the gem view.
            object Price()
            {
                var view = Activator.CreateInstance(typeof(BuyUpgradePopup).GetField("goldPriceView", BindingFlags.Instance | BindingFlags.NonPublic).FieldType);
                Set(view, "priceText", Ui<TextMeshProUGUI>(t));
                return Set(view, "icon", Ui<Image>(t));
            }
            // Fills every UI field the popup uses: both upgrade parameter panels, the title,
            // message and plus sign, and both price views.
            return With(popup, "oldUpgrade", Ui<UpgradeParametersField>(t, "icon", Ui<Image>(t), "parametersFields", new List<UpgradeParameter>()),
                "newUpgrade", Ui<UpgradeParametersField>(t, "icon", Ui<Image>(t), "parametersFields", new List<UpgradeParameter>()),
                "titleText", Ui<TextMeshProUGUI>(t), "messageText", new GameObject("Message"), "plusSignText", new GameObject("Plus"),
                "goldPriceView", Price(), "gemPriceView", Price());
        }

        /// <summary>
        /// The first upgrade row of the Pancakes kitchen. Its behaviour class marks its state:
        /// locked, available or maxed.
        /// </summary>
        private static IUpgradeBehaviour Pans()
        {
            return GameState.main.upgradesController.GetUpgradesUI("Pancakes")[0];
        }

        [Test]
        public void AnUpgradeBoughtWithCoinsIsAppliedWhenTheKitchenIsBuilt()
        {
            var popup = AddBuyPopup();
            AddQuestBook();
            WakePopups(popupsRoot);
            // Winning the level is what lifts the level 2 lock on the pans' next level.
            GameState.main.WinLevel();
            // Sets coins to exactly 60 by adding the difference from the current total.
            UserResources.main.ChangeCurrencyAmount(Currency.Coins, 60 - UserResources.main.totalCoins, false);

            // Clicking the available row opens the buy popup, and OnBuy pays from there.
            Pans().OnFieldClick();
            StepUntil(() => IsOpened(popup));
            popup.OnBuy();
            Step(20);

            // 60 coins less the price of 50 leave 10.
            Assert.AreEqual(10, UserResources.main.totalCoins);
            Assert.AreEqual(2, Profile.main.GetUpgradeLevel("pans_upgrades", "Pancakes"));
            // After level 2 is bought, the row shows as maxed.
            Assert.IsInstanceOf<MaxUpgradeBehaviour>(Pans());
            // A fresh pan and a single-level upgrade asset named as the saved row; applying it for
            // Pancakes is expected to give 2.5 s cooking and 3 slots.
            var pan = Make<DecorUtensil>("pan");
            var upgrade = ScriptableObject.CreateInstance<SingleUtensilUpgrade>();
            upgrade.name = "pans_upgrades";
            upgrade.levels.Add(new SingleUpgradeLevel { utensil = pan });
            upgrade.ApplyTo(pan, "Pancakes");
            Assert.AreEqual(2.5f, pan.cookingTime);
            Assert.AreEqual(3, pan.totalSlots);
        }

        /// <summary>Price 50, 25 coins, 10 coins a gem: 3 gems (rounded up) and 20 coins; the 5 coins over stay.</summary>
        [Test]
        public void GemsMakeUpTheShortfallRoundedUpOrTheUpgradeCannotBeBought()
        {
            GameState.main.WinLevel();
            UserResources.main.ChangeCurrencyAmount(Currency.Coins, 25 - UserResources.main.totalCoins, false);
            UserResources.main.ChangeCurrencyAmount(Currency.Gem, 2 - UserResources.main.totalGems, false);
            var purchaser = ((AvailableUpgradeBehaviour)Pans()).Purchaser;
            // Shortfall 50 - 25 = 25 coins; at 10 coins a gem that is 2.5, rounded up to 3. Those
            // 3 gems cover 30, leaving 20 coins to pay.
            Assert.AreEqual(3, purchaser.Price.Gems);
            Assert.AreEqual(20, purchaser.Price.Gold);
            // Two gems are fewer than the 3 needed.
            Assert.IsFalse(purchaser.CanBought);

            // Brings the gems to 5.
            UserResources.main.ChangeCurrencyAmount(Currency.Gem, 3, false);
            ((AvailableUpgradeBehaviour)Pans()).Buy();

            // 5 - 3 = 2 gems and 25 - 20 = 5 coins remain.
            Assert.AreEqual(2, UserResources.main.totalGems);
            Assert.AreEqual(5, UserResources.main.totalCoins);
            Assert.AreEqual(2, Profile.main.GetUpgradeLevel("pans_upgrades", "Pancakes"));
        }

        /// <summary>Before level 2 the pans' next level is locked; the Bakery's oven opens only with the Bakery.</summary>
        [Test]
        public void AnUpgradeIsLockedUntilItsLevelAndOpensWithItsKitchen()
        {
            Assert.AreEqual(1, Profile.main.GetUpgradeLevel("pans_upgrades", "Pancakes"));
            Assert.IsInstanceOf<LockedUpgradeBehaviour>(Pans());
            // Level 0 means the Bakery's oven row is not open before that kitchen is.
            Assert.AreEqual(0, Profile.main.GetUpgradeLevel("oven_upgrades", "Bakery"));

            // Opening the kitchen sets its oven row to level 1, which the row already shows as
            // maxed.
            Profile.main.UnlockKitchen("Bakery");

            Assert.AreEqual(1, Profile.main.GetUpgradeLevel("oven_upgrades", "Bakery"));
            Assert.IsInstanceOf<MaxUpgradeBehaviour>(GameState.main.upgradesController.GetUpgradesUI("Bakery")[0]);
        }
    }
}
