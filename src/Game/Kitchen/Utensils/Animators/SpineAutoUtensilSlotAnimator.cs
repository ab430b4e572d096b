/*
 * Drives an auto utensil slot's Spine skeleton. SetSkinPrefix picks the grade skin and moves the
 * slot to that skin's configured offset; StartCookingAnimation plays the cooking clip stretched to
 * a given duration and StartFullAnimation plays the full clip, both named by the base class
 * properties. Pause stores the track time scale and zeroes it, and Resume restores the stored
 * value.
 */
using System.Linq;
using Spine.Unity;
using UnityEngine;

namespace Game.Kitchen.Utensils.Animators
{
    [RequireComponent(typeof(SkeletonAnimation))]
    public class SpineAutoUtensilSlotAnimator : AutoUtensilSlotAnimator
    {
        [Tooltip("Used to center slot inside utensil depends of grade")] [SerializeField]
        private SkinScaleInfo[] skinsOffsets;

        [Tooltip("Used to show the actual grade cooking slot animation.")]
        public string skinSuffix;

        [Spine.Unity.SpineAnimation] [SerializeField]
        private string debugAnimationName;
        
        private SkeletonAnimation animator;

        private float timeScaleBeforePause;
        
        private void Awake()
        {
            animator = GetComponent<SkeletonAnimation>();
            animator.loop = false;
        }
        

        public override void SetSkinPrefix(string prefix)
        {
            // SetSkinPrefix may be called before Awake has run, so the component is fetched here
            // as well.
            if (animator == null)
            {
                animator = GetComponent<SkeletonAnimation>();
            }
            
            // The skin key joins prefix and suffix with an underscore, e.g. prefix "g2" and suffix
            // "slot" give "g2_slot"; the same key selects the offset entry.
            var skinkey = $"{prefix}_{skinSuffix}";
            animator.initialSkinName = skinkey;
            animator.skeleton.SetSkin(skinkey);
            
            AplyOffsetBySkinName(skinkey);
        }

        private void AplyOffsetBySkinName(string skinName)
        {
            var point = skinsOffsets.FirstOrDefault(o => o.skinName == skinName);
            transform.localPosition = point.offset;
        }

        public override void StartCookingAnimation(float duration)
        {
            animator.AnimationName = cookingAnimation;
            var animation = animator.skeleton.Data.FindAnimation(cookingAnimation);
            // Time scale stretches the clip to the requested duration: a 2-second clip with
            // duration 4 plays at 0.5.
            animator.state.TimeScale = (animation.duration / duration);
        }

        public override void StartFullAnimation()
        {
            animator.AnimationName = fullAnimation;
        }

        public override void Pause()
        {
            timeScaleBeforePause = animator.state.TimeScale;
            animator.state.TimeScale = 0;
        }

        public override void Resume()
        {
            animator.state.TimeScale = timeScaleBeforePause;
        }

        public override AnimationRenderer GetRenderTarget()
        {
            return new SpineAnimationRenderer(this.animator);
        }
    }
}
