/*
 * Collects fade controllers for a utensil and all its descendants, so they can be hidden or faded
 * together. Each object gets at most one controller: a sprite one if it has a SpriteRenderer,
 * otherwise a Spine one if it has a SkeletonAnimation. Objects carrying NewUpgradeAnimation are
 * skipped, but their children are still visited.
 */
using System.Collections.Generic;
using Spine.Unity;
using UnityEngine;

namespace Game.Kitchen.Utensils.Animations
{
    public class UtensilFadeOutAnimation
    {
        private List<IFadeOutAnimation> fadeOuts = new List<IFadeOutAnimation>();

        public UtensilFadeOutAnimation(GameObject utensil)
        {
            GetAllFadeOutAnimations(utensil.transform);
        }

        public void PlayAnimation(float endValue, float duration)
        {
            foreach (var fadeOut in fadeOuts) {
                fadeOut.StartFadeOut(endValue, duration);
            }
        }

        public void Hide()
        {
            foreach (var fadeOut in fadeOuts) {
                fadeOut.SetInvisible();
            }
        }

        private void GetAllFadeOutAnimations(Transform element)
        {
            // Keeps the upgrade sparkle effect from being faded along with the utensil.
            if (element.GetComponent<NewUpgradeAnimation>() == null) {
                AddFadeOutForObject(element.gameObject);    
            }
            foreach (Transform child in element) {
                GetAllFadeOutAnimations(child);
            }
        }

        /// <summary>
        /// A SpriteRenderer takes precedence; objects with neither component are ignored.
        /// </summary>
        private void AddFadeOutForObject(GameObject element)
        {
            var sprite = element.GetComponent<SpriteRenderer>();
            if (sprite != null) {
                fadeOuts.Add(new SpriteFadeOutAnimation(sprite));
                return;
            }

            var animation = element.GetComponent<SkeletonAnimation>();
            if (animation != null) {
                fadeOuts.Add(new AnimatedFadeOutAnimation(animation));
                return;
            }
        }
    }
}
