/*
 * Shortens the next cooking cycle of the first ChildCookingUtensil found, by the factor set in the
 * tutorial settings.
 */
using Game.Kitchen.Utensils;

namespace Game.Tutorial.Actions
{
    public class DecreasePanCookingTime : TutorialAction
    {
        protected override void PlayAction(TutorialBlock tutorialBlock)
        {
            UnityEngine.Object.FindObjectOfType<ChildCookingUtensil>().DecreaseNextCookingTimeBy(GlobalSettings.main.tutorialSettings.cookingDecreaseFactor);
        }
    }
}
