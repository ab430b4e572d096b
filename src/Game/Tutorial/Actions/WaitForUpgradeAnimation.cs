/*
 * Sends UPGRADE_ANIMATION_IS_OVER once every upgrade animation in the scene has finished, or at
 * once if there are none. Each animation gets the same finish callback, which lowers a shared
 * counter and sends the message when it reaches zero.
 */
using Game.Kitchen.Utensils.Animations;
using UnityEngine;

namespace Game.Tutorial.Actions
{
    public class WaitForUpgradeAnimation : TutorialAction
    {
        /// <summary>
        /// Number of animations still running; set in NotifyAfterAllUpgradeAnimations before any
        /// callback is attached.
        /// </summary>
        int countAnimations;

        protected override void PlayAction(TutorialBlock tutorialBlock)
        {
            UpgradeAnimation[] upgradeAnimations = UnityEngine.Object.FindObjectsOfType<UpgradeAnimation>();
            Debug.Log("PlayAction upgradeAnimations " + upgradeAnimations.Length);
            if (upgradeAnimations.Length == 0)
            {
                NotifyAlways("UPGRADE_ANIMATION_IS_OVER");
            }
            else
            {
                NotifyAfterAllUpgradeAnimations(upgradeAnimations);
            } 
        }

        private void NotifyAfterAllUpgradeAnimations(UpgradeAnimation[] upgradeAnimations)
        {
            Debug.Log("NotifyAfterAllUpgradeAnimations");
            // The count is set before the callbacks are attached, so a callback that fires early
            // still sees the full total.
            countAnimations = upgradeAnimations.Length;
            foreach (var animation in upgradeAnimations)
            {
                animation.SetOnFinishedAction(NotifyIfAllAnimationsFinished);
            }
        }

        private void NotifyIfAllAnimationsFinished()
        {
            Debug.Log("NotifyIfAllAnimationsFinished");
            countAnimations--;
            // Example: with three animations the count goes 3, 2, 1, 0 and the message is sent on
            // the third callback.
            if (countAnimations <= 0)
            {
                NotifyAlways("UPGRADE_ANIMATION_IS_OVER");
            }
        }
    }
}
