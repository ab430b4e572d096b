/*
 * Shows a multivariate slot as an empty or full sprite, hiding the optional shadow object when
 * empty and showing it when full. The full animation name is the full sprite's asset name, and the
 * render target gets that sprite as its only frame.
 */
using NUnit.Framework;
using UnityEngine;

namespace Game.Kitchen.Utensils.Animators
{
    public class SpriteMultivariateSlotAnimator : MultivariateSlotAnimator
    {
        [Tooltip("The sprite which is used to show a slot in its empty state.")]
        public Sprite emptySprite;

        [Tooltip("The sprite which is used to show a slot in its full state.")]
        public Sprite fullSprite;

        private SpriteRenderer sr;
        
        [SerializeField]
        [Tooltip("Shadow sprite")]
        private GameObject shadowObject;
        private void Awake()
        {
            sr = GetComponent<SpriteRenderer>();
        }

        /// <summary>
        /// Requires fullSprite to be assigned, since its name is read directly.
        /// </summary>
        public override string fullAnimation => fullSprite.name;

        public override void StartEmptyAnimation()
        {
            sr.sprite = emptySprite;
            
            // The shadow is optional; an unassigned reference is skipped.
            if (shadowObject != null)
            {
                shadowObject.SetActive(false);
            }
        }

        public override void StartFullAnimation()
        {
            sr.sprite = fullSprite;
                
            if (shadowObject != null)
            {
                shadowObject.SetActive(true);
            }
        }

        public override void Pause()
        {
        }

        public override void Resume()
        {
        }

        public override AnimationRenderer GetRenderTarget()
        {
            return new SpriteAnimationRenderer(this.sr, new[] {fullSprite});
        }
    }
}
