/*
 * Force-stops cooking on the first AutoUtensil found in the scene.
 */
using Game.Kitchen.Utensils;

namespace Game.Tutorial.Actions
{
    public class StopCookingJuice : TutorialAction
    {
        protected override void PlayAction(TutorialBlock tutorialBlock)
        {
            UnityEngine.Object.FindObjectOfType<AutoUtensil>().ForceStopCooking();
        }
    }
}
