/*
 * Turns clicks off on every tray in the scene through the shared SetCanClick helper.
 */
using Game.Kitchen.Utensils;

namespace Game.Tutorial.Actions
{
    public class DisableClickOnTray : TutorialClickOnTrayAction
    {
        protected override void PlayAction(TutorialBlock tutorialBlock)
        {
            SetCanClick(false);
        }
    }
}
