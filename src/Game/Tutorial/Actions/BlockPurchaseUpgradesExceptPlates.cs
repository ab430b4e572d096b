/*
 * Leaves only the pancakes_plate_upgrades_2 field clickable in the quest book popup and makes the
 * button of every other upgrade field non-interactable, using the shared helpers of
 * TutorialUpgradesPurchaseAction.
 */
using Game.Kitchen.Upgrades.Data;
using Core.Data;
using Game.Profiles;
using Core.UI;
using UI.City.QuestBook;
using UI.City.Upgrades;
using UnityEngine.UI;

namespace Game.Tutorial.Actions
{
    public class BlockPurchaseUpgradesExceptPlates : TutorialUpgradesPurchaseAction
    {
        protected override void PlayAction(TutorialBlock tutorialBlock)
        {
            var upgradesField = GetUpgradesField();

            foreach (var uField in upgradesField)
            {
                bool interactable = uField.upgradeId == "pancakes_plate_upgrades_2";
                SetClickOnUpgradeField(uField, interactable);
            }
        }
    }
}
