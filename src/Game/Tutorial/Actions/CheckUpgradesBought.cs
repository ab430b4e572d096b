/*
 * Checks whether the profile already holds both tutorial upgrades at or above their target levels.
 * With both bought, the tutorial block is force-finished. With only the plate bought, its price is
 * refunded and its level set back one, which undoes that purchase. If neither upgrade is bought,
 * or only the pan is, nothing changes.
 */
using Core.Data;
using Game.Kitchen.Upgrades.Data;
using Game.Profiles;

namespace Game.Tutorial.Actions
{
    public class CheckUpgradesBought : TutorialAction
    {
        protected override void PlayAction(TutorialBlock tutorialBlock)
        {
            DUpgrade plateUpgrade = DataManager.Data.ById<DUpgrade>("pancakes_plate_upgrades_2");
            DUpgrade panUpgrade = DataManager.Data.ById<DUpgrade>("pancakes_pans_upgrades_2");

            bool isPlateUpgraded = Profile.main.GetUpgradeLevel(plateUpgrade.name, plateUpgrade.kitchenName) >= plateUpgrade.level;
            bool isPanUpgraded = Profile.main.GetUpgradeLevel(panUpgrade.name, panUpgrade.kitchenName) >= panUpgrade.level;

            if (isPlateUpgraded && isPanUpgraded)
            {
                tutorialBlock.ForceFinish();
            }
            else if (isPlateUpgraded)
            {
                ReturnGoldForPlateUpgrade(plateUpgrade);
            }
        }

        private void ReturnGoldForPlateUpgrade(DUpgrade plateUpgrade)
        {
            UserResources.main.ChangeCurrencyAmount(Currency.Coins, plateUpgrade.price);
            // Example: a plate upgrade with level 2 and price 100 returns 100 coins and sets the
            // level to 1; the level is set from the data level, not from the profile's current
            // level.
            Profile.main.SetUpgradeLevel(plateUpgrade.name, plateUpgrade.level - 1, plateUpgrade.kitchenName, false);
        }
    }
}
