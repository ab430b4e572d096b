/*
 * Drives the swap animation when a utensil is upgraded. It finds a renderer on itself or up the
 * hierarchy and builds a lazy fade controller over that renderer's object. For the new utensil it
 * launches a child NewUpgradeAnimation. For the old one it fades out after startDelay and, when
 * marked first, destroys mainObject once the fade ends. needPlayFadeOutAnimation limits fading to
 * components that own their renderer or are marked first, so a shared parent renderer is faded by
 * one component.
 */
using System;
using System.Collections;
using UnityEngine;

namespace Game.Kitchen.Utensils.Animations
{
    public class UpgradeAnimation : MonoBehaviour
    {
        /// <summary>
        /// Built on first use, after Awake has found the renderer.
        /// </summary>
        public UtensilFadeOutAnimation fadeOut {
            get {
                if (fadeOutVar == null) {
                    fadeOutVar = new UtensilFadeOutAnimation(animatedObjectRenderer.gameObject);
                }

                return fadeOutVar;
            }
        }

        public GameObject mainObject { get; private set; }

        public Renderer animatedObjectRenderer { get; private set; }

        public bool isParentRenderer { get; private set; }

        /// <summary>
        /// Example: a component borrowing its parent's renderer and not marked first returns false
        /// and skips fading.
        /// </summary>
        public bool needPlayFadeOutAnimation => !isParentRenderer || isFirst;

        public UpgradeAnimationParameters upgradeAnimationParameters =>
            AnimationsSettings.main.upgradeAnimation;

        private UtensilFadeOutAnimation fadeOutVar;

        private NewUpgradeAnimation newUpgradeAnimation;

        private bool isFirst;

        private void Awake()
        {
            GetRenderer();
        }

        public void SetAsFirst()
        {
            isFirst = true;
        }

        public void SetMainObject(GameObject mainObject)
        {
            this.mainObject = mainObject;
        }

        public void PlayNewUpgradeAnimation()
        {
            newUpgradeAnimation = GetNewUpgradeAnimation();
            if (newUpgradeAnimation != null) {
                newUpgradeAnimation.StartAnimation(this);
            }
        }

        /// <summary>
        /// Without a child effect the action runs immediately; with one, it is stored and invoked
        /// when the effect ends, so this belongs after PlayNewUpgradeAnimation.
        /// </summary>
        public void SetOnFinishedAction(System.Action onAnimationFinished)
        {
            if (newUpgradeAnimation != null) {
                newUpgradeAnimation.SetOnFinishedAction(onAnimationFinished);
            } else {
                onAnimationFinished?.Invoke();
            }
        }

        /// <summary>
        /// Returns the first direct child carrying NewUpgradeAnimation; grandchildren are not
        /// searched.
        /// </summary>
        private NewUpgradeAnimation GetNewUpgradeAnimation()
        {
            foreach (Transform child in transform) {
                var animation = child.gameObject.GetComponent<NewUpgradeAnimation>();
                if (animation != null) {
                    return animation;
                }
            }
            return null;
        }

        public void PlayOldUpgradeAnimation()
        {
            if (needPlayFadeOutAnimation) {
                StartCoroutine(AnimateDisappearAfterDelay());
            }
        }

        private IEnumerator AnimateDisappearAfterDelay()
        {
            yield return new WaitForSeconds(upgradeAnimationParameters.startDelay);

            float fadeTime = upgradeAnimationParameters.fadeOutTime;
            fadeOut.PlayAnimation(0, fadeTime);

            // Only the first component destroys mainObject, after waiting out the fade.
            if (isFirst) {
                yield return new WaitForSeconds(fadeTime);
                Destroy(mainObject);
            }
        }
        
        private void GetRenderer()
        {
            animatedObjectRenderer = GetComponent<Renderer>();
            if (animatedObjectRenderer == null) {
                animatedObjectRenderer = GetRendererInParent(transform);
                isParentRenderer = true;
            }
        }

        /// <summary>
        /// GetComponentInParent searches this transform and its ancestors.
        /// </summary>
        private Renderer GetRendererInParent(Transform childTransform)
        {
            var childRenderer = childTransform.GetComponentInParent<Renderer>();
            if (childRenderer != null) {
                return childRenderer;
            }

            return GetRendererInParent(childTransform.parent);
        }
    }
}
