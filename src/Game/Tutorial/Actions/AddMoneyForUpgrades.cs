/*
 * Tops up coins so the player can afford both tutorial upgrades, the plate and the pan, whose
 * prices are read from data by id.
 */
using Game.Kitchen.Upgrades.Data;
using Game.Profiles;

namespace Game.Tutorial.Actions
{
    public class AddMoneyForUpgrades : TutorialAction
    {
        protected override void PlayAction(TutorialBlock tutorialBlock)
        {
            DUpgrade plateUpgrade = Core.Data.DataManager.Data.ById<DUpgrade>("pancakes_plate_upgrades_2");
            DUpgrade panUpgrade = Core.Data.DataManager.Data.ById<DUpgrade>("pancakes_pans_upgrades_2");

            int currentMoney = UserResources.main.totalCoins;
            int neededMoney = plateUpgrade.price + panUpgrade.price;

            // Only the shortfall is granted: 150 coins with prices 100 and 200 gives 150 more,
            // reaching exactly 300, and nothing is given when the player already has enough.
            if (currentMoney < neededMoney)
            {
                UserResources.main.ChangeCurrencyAmount(Currency.Coins, neededMoney - currentMoney);
            }
        }
    }
}
