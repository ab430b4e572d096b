/*
 * Turns clicks back on for every tray in the scene through the shared SetCanClick helper.
 */
using Game.Kitchen.Utensils;

namespace Game.Tutorial.Actions
{
    public class EnableClickOnTray : TutorialClickOnTrayAction
    {
        protected override void PlayAction(TutorialBlock tutorialBlock)
        {
            SetCanClick(true);
        }
    }
}
