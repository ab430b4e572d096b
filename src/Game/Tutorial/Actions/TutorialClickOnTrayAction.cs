/*
 * Shared helper for the tray click actions: SetCanClick writes the inverted flag into
 * disableClicks on every active Tray, because FindObjectsOfType skips inactive objects.
 */
using Game.Kitchen.Utensils;

namespace Game.Tutorial.Actions
{
    public abstract class TutorialClickOnTrayAction : TutorialAction
    {
        protected void SetCanClick(bool canClick)
        {
            var trays = UnityEngine.Object.FindObjectsOfType<Tray>();

            foreach (var tray in trays)
            {
                tray.disableClicks = !canClick;
            }
        }
    }
}
