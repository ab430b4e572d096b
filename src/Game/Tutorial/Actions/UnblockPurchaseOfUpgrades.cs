/*
 * Makes the button of every upgrade field in the quest book clickable again, reversing the actions
 * that block all but one upgrade.
 */
namespace Game.Tutorial.Actions
{
    public class UnblockPurchaseOfUpgrades : TutorialUpgradesPurchaseAction
    {
        protected override void PlayAction(TutorialBlock tutorialBlock)
        {
            var upgradesField = GetUpgradesField();

            foreach (var uField in upgradesField)
            {
                SetClickOnUpgradeField(uField, true);
            }
        }
    }
}
