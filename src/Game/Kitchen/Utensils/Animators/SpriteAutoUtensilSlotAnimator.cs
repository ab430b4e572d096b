/*
 * Sprite-based slot for auto utensils: SetSkinPrefix finds the grade entry with a matching prefix,
 * caches its empty and full sprites and moves the slot to its local position, and the cooking and
 * full states then show those sprites. The cooking duration is ignored and Pause and Resume do
 * nothing.
 */
using System.Linq;
using UnityEngine;

namespace Game.Kitchen.Utensils.Animators
{
    [RequireComponent(typeof(SpriteRenderer))]
    public class SpriteAutoUtensilSlotAnimator : AutoUtensilSlotAnimator
    {
        [Tooltip("Specifies the set of sprites which a used to show slots in all possible grades.")]
        public AutoUtensilSlotSpriteAnimation[] animations;

        private Sprite cookingAnimationSprite;
        private Sprite fullAnimationSprite;

        private SpriteRenderer sr;

        private void Awake()
        {
            sr = GetComponent<SpriteRenderer>();
        }

        public override void SetSkinPrefix(string prefix)
        {
            var animation = animations.FirstOrDefault(a => a.gradePrefix == prefix);

            // With no matching entry both sprites become null, so later states clear the
            // renderer's sprite, and the slot position is left unchanged.
            if (animation != null)
            {
                cookingAnimationSprite = animation.emptySprite;
                fullAnimationSprite = animation.fullSprite;
                transform.localPosition = animation.slotLocalPosition;
            }
            else
            {
                cookingAnimationSprite = null;
                fullAnimationSprite = null;
            }
        }

        public override void StartCookingAnimation(float duration)
        {
            sr.sprite = cookingAnimationSprite;
        }

        public override void StartFullAnimation()
        {
            sr.sprite = fullAnimationSprite;
        }

        public override AnimationRenderer GetRenderTarget()
        {
            // The render target gets every grade's full sprite in array order, not just the
            // current grade's.
            var animationFrames = new Sprite[animations.Length];
            for (var i = 0; i < animationFrames.Length; i++)
            {
                animationFrames[i] = animations[i].fullSprite;
            }

            return new SpriteAnimationRenderer(this.sr, animationFrames);
        }

        public override void Pause()
        {
        }

        public override void Resume()
        {
        }
    }
}
