/*
 * Picks a booster through the start-level popup's controller before the kitchen exists, then
 * checks that the started level applies it, spends it and shows it.
 */
using Game.Boosters;
using Game.Kitchen.Visitors;
using Game.Profiles;
using NUnit.Framework;
using UI.City;

namespace Tests
{
    public class LevelStartBoostersTests : KitchenLevelTest
    {
        /// <summary>MasterChef picked on the start-level popup: the level starts with prices doubled, one spent, its icon flown to the first slot.</summary>
        [Test]
        public void ABoosterPickedBeforeTheLevelIsAppliedSpentAndShownWhenItStarts()
        {
            Profile.main.AddBooster(Booster.MasterChef, 1);
            var owned = Profile.main.GetTotalBoostersOf(Booster.MasterChef);
            new StartLevelPopupController().BoosterSelected(Booster.MasterChef);

            StartKitchen();

            Assert.AreEqual(2f, Visitor.PriceFactor);
            Assert.AreEqual(owned - 1, Profile.main.GetTotalBoostersOf(Booster.MasterChef));
            var bar = hud.boostersBar;
            Assert.IsTrue(bar.masterChefBooster.gameObject.activeSelf);
            Assert.IsFalse(bar.jazzBandBooster.gameObject.activeSelf);
            // The 150 steps let the icon finish its flight to the first slot under
            // boosterPositions before the positions are compared.
            Step(150);
            Assert.AreEqual(bar.boosterPositions.GetChild(0).position, bar.masterChefBooster.position);
        }
    }
}
