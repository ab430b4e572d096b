/*
 * Shared helpers for actions that lock or unlock the upgrade purchases shown in the quest book
 * popup.
 */
using Core.UI;
using UI.City;
using UI.City.QuestBook;
using UI.City.Upgrades;
using UnityEngine.UI;

namespace Game.Tutorial.Actions
{
    public abstract class TutorialUpgradesPurchaseAction : TutorialAction
    {
        protected UpgradeField[] GetUpgradesField()
        {
            // Searching with true reaches inactive objects, so fields are found even before the
            // popup is shown; with no QuestBookPopup present the chained call throws.
            return PopupController.main.GetComponentInChildren<QuestBookPopup>(true)
                .GetComponentsInChildren<UpgradeField>(true);
        }

        protected void SetClickOnUpgradeField(UpgradeField upgradeField, bool interactable)
        {
            // Only the first Button found under the field is changed.
            upgradeField.GetComponentInChildren<Button>().interactable = interactable;
        }
    }
}
