/*
 * Gives a utensil tap feedback with DOTween scale effects relative to the scale captured at
 * construction. PlayBouncing chains three shrinking punches, and PlayScale grows to 110%, dips to
 * 90% and returns. Starting either one again first completes an unfinished previous run.
 */
using DG.Tweening;
using UnityEngine;

namespace Game.Kitchen.Utensils.Animations
{
    public class UtensilClickAnimation
    {
        private Transform utensil;
        private Vector2 defaultScale;

        private Sequence bouncingAnimation;
        private Sequence scaleAnimation;

        public UtensilClickAnimation(Transform utensil)
        {
            this.utensil = utensil;
            defaultScale = utensil.localScale;
        }

        public void PlayBouncing()
        {
            if (bouncingAnimation != null && !bouncingAnimation.IsComplete()) {
                // Kill(true) completes the tween before killing it, so the scale lands on its end
                // value instead of stopping midway.
                bouncingAnimation.Kill(true);
            }
            bouncingAnimation = DOTween.Sequence();

            // Width shrinks while height grows: at scale 1 the first punch is (-0.08, 0.095),
            // followed by half of it reversed and then a quarter, over 0.4 seconds in total.
            var punch = Vector3.zero;
            punch.x = defaultScale.x * -0.08f;
            punch.y = defaultScale.y * 0.095f;

            bouncingAnimation.Append(utensil.DOPunchScale(punch, 0.17f, 10, 0));
            bouncingAnimation.Append(utensil.DOPunchScale(punch * -0.5f, 0.13f, 10, 0));
            bouncingAnimation.Append(utensil.DOPunchScale(punch * 0.25f, 0.1f, 10, 0));
        }

        public void PlayScale()
        {
            if (scaleAnimation != null && !scaleAnimation.IsComplete()) {
                scaleAnimation.Kill(true);
            }
            scaleAnimation = DOTween.Sequence();

            scaleAnimation
                .Append(utensil.DOScale(defaultScale * 1.1f, 0.25f))
                .Append(utensil.DOScale(defaultScale * 0.9f, 0.2f))
                .Append(utensil.DOScale(defaultScale, 0.15f));
        }
    }
}
