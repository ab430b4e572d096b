/*
 * Fades the alpha of a single SpriteRenderer for the utensil fade-out system. Both operations do
 * nothing while the sprite's object is inactive in the hierarchy.
 */
using DG.Tweening;
using Spine.Unity;
using UnityEngine;

namespace Game.Kitchen.Utensils.Animations
{
    public class SpriteFadeOutAnimation : IFadeOutAnimation
    {
        private SpriteRenderer sprite;

        public SpriteFadeOutAnimation(SpriteRenderer sprite)
        {
            this.sprite = sprite;
        }

        public void SetInvisible()
        {
            if (sprite.gameObject.activeInHierarchy) {
                var color = sprite.color;
                color.a = 0;
                sprite.color = color;
            }
        }

        public void StartFadeOut(float endValue, float duration)
        {
            if (sprite.gameObject.activeInHierarchy) {
                // DOFade tweens only alpha, e.g. endValue 1 over 0.5 seconds fades the sprite in.
                sprite.DOFade(endValue, duration);
            }
        }
    }
}
