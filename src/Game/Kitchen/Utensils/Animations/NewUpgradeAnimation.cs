/*
 * Plays the sparkle effect that introduces a newly bought utensil. UpgradeAnimation passes itself
 * in, and the effect copies the utensil renderer's sorting so it draws in the same layer. It may
 * hide the utensil, waits startDelay plus startSparksDelay, then plays the "change_1" Spine
 * animation and fades the utensil in over appearingTime. Finally it calls the finished action and
 * destroys both the UpgradeAnimation component and its own object.
 */
using System;
using System.Collections;
using Spine.Unity;
using UnityEngine;

namespace Game.Kitchen.Utensils.Animations
{
    public class NewUpgradeAnimation : MonoBehaviour
    {
        private UpgradeAnimation upgradeAnimation;
        private System.Action onAnimationFinished;

        /// <summary>
        /// Example: startDelay 0.5 and startSparksDelay 0.3 delay the effect by 0.8 seconds.
        /// </summary>
        private float secondsBeforeUpgradeAnimation => 
            upgradeAnimation.upgradeAnimationParameters.startDelay + upgradeAnimation.upgradeAnimationParameters.startSparksDelay;

        public void StartAnimation(UpgradeAnimation upgradeAnimation)
        {
            this.upgradeAnimation = upgradeAnimation;
            SetAnimationRenderer(upgradeAnimation.animatedObjectRenderer);
            if (upgradeAnimation.needPlayFadeOutAnimation) {
                upgradeAnimation.fadeOut.Hide();
            }
            StartCoroutine(PlayAnimation());
        }

        /// <summary>
        /// The action must be set before the coroutine ends to be called.
        /// </summary>
        public void SetOnFinishedAction(System.Action onAnimationFinished)
        {
            this.onAnimationFinished = onAnimationFinished;
        }

        private void SetAnimationRenderer(Renderer utensilRenderer)
        {
            Renderer animationRenderer = GetComponent<Renderer>();
            animationRenderer.sortingLayerName = utensilRenderer.sortingLayerName;
            animationRenderer.sortingOrder = utensilRenderer.sortingOrder;
        }

        private IEnumerator PlayAnimation()
        {
            yield return new WaitForSeconds(secondsBeforeUpgradeAnimation);

            SkeletonAnimation animation = GetComponent<SkeletonAnimation>();
            animation.AnimationState.SetAnimation(0, "change_1", false);
            // Update(0) applies the first pose before the renderer is enabled, so no earlier frame
            // is shown.
            animation.Update(0);

            GetComponent<MeshRenderer>().enabled = true;

            var currentAnimation = animation.AnimationState.GetCurrent(0);
            // Waits until the animation's elapsed time exceeds appearingStartPercent, then fades
            // the utensil back to full alpha.
            yield return new WaitUntil(() => currentAnimation.AnimationTime > upgradeAnimation.upgradeAnimationParameters.appearingStartPercent);
            if (upgradeAnimation.needPlayFadeOutAnimation) {
                upgradeAnimation.fadeOut.PlayAnimation(1f, upgradeAnimation.upgradeAnimationParameters.appearingTime);    
            }

            yield return new WaitForSeconds(upgradeAnimation.upgradeAnimationParameters.appearingTime);
            onAnimationFinished?.Invoke();
            // Destroys only the UpgradeAnimation component, not the utensil object.
            Destroy(upgradeAnimation);
            Destroy(gameObject);
        }
    }
}
