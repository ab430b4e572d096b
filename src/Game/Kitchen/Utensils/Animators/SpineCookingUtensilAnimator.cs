/*
 * Shows food on a utensil with a Spine skeleton whose renderer stays hidden until a play method
 * runs. Raw and cooked clips get a time scale that makes their length span the given time. When a
 * finishing raw clip is set, the raw clip fills the time minus additionalDuration and a one-shot
 * Complete handler then plays the finishing clip over additionalDuration. Pause and Resume save
 * and restore the component time scale, and Reset parks the raw clip at zero speed.
 */
using Core;
using Spine;
using Spine.Unity;
using UnityEngine;

namespace Game.Kitchen.Utensils.Animators
{
    [RequireComponent(typeof(SkeletonAnimation))]
    public class SpineCookingUtensilAnimator : CookingUtensilAnimator
    {
        [Spine.Unity.SpineAnimation] [Tooltip("The name of animation which represents the raw product on a utensil instance.")]
        public string rawProductAnimation;
        
        [Spine.Unity.SpineAnimation] [Tooltip("The name of animation which represents the cooked product on a utensil instance.")]
        public string cookedProductAnimation;
        
        [Spine.Unity.SpineAnimation] [Tooltip("for meat and burger")]
        public string finishRawAnimation;
        
        [Spine.Unity.SpineAnimation] [Tooltip("The name of animation which represents the spoiled product on a utensil instance.")]
        public string spoiledProductAnimation;

        private SkeletonAnimation cookingProcessAnimator;
        private MeshRenderer cookingProcessRenderer;
        
        protected override Renderer AnimatorRenderer => cookingProcessRenderer;
        
        private float beforePauseTimeScale;
        private float jumpTime;
        
        protected void Awake()
        {
            cookingProcessAnimator = GetComponent<SkeletonAnimation>();
            cookingProcessRenderer = GetComponent<MeshRenderer>();
            // Hidden until a play method enables it; loop is off so each stage holds its last
            // frame.
            cookingProcessRenderer.enabled = false;
            cookingProcessAnimator.loop = false;
        }
        
        public override void PlayRawAnimation(float time, float additionalDuration)
        {
            cookingProcessRenderer.enabled = true;
            
            // Reinitializing resets the skeleton so each raw stage starts from a fresh state.
            cookingProcessAnimator.Initialize(true);
            cookingProcessAnimator.AnimationName = rawProductAnimation;
            
            if (string.IsNullOrEmpty(finishRawAnimation))
            {
                var animation = cookingProcessAnimator.skeleton.Data.FindAnimation(rawProductAnimation);
                // e.g. a 1.5-second clip over a time of 6 gives timeScale 0.25.
                cookingProcessAnimator.timeScale = animation.duration / time;
                return;
            }
            
            jumpTime = additionalDuration;
            // e.g. time 10 and additionalDuration 2: the raw clip spans 8 seconds and the
            // finishing clip 2.
            time -= additionalDuration;
            
            var rawAnimation = cookingProcessAnimator.skeleton.Data.FindAnimation(rawProductAnimation);
            cookingProcessAnimator.timeScale = rawAnimation.duration / time;

            // The handler unsubscribes itself when it fires, so it runs once for this raw stage.
            cookingProcessAnimator.AnimationState.Complete += AnimationStateOnComplete;
        }

        public override void PlayCookedAnimation(float time)
        {
            cookingProcessRenderer.enabled = true;
            
            cookingProcessAnimator.AnimationName = cookedProductAnimation;
            var animation = cookingProcessAnimator.skeleton.Data.FindAnimation(cookedProductAnimation);
            
            cookingProcessAnimator.timeScale = (animation.duration / time);
        }

        private void AnimationStateOnComplete(TrackEntry trackEntry)
        {
            cookingProcessAnimator.AnimationState.Complete -= AnimationStateOnComplete;
            cookingProcessAnimator.AnimationName = finishRawAnimation;
            
            var animation = cookingProcessAnimator.skeleton.Data.FindAnimation(finishRawAnimation);
            cookingProcessAnimator.timeScale = animation.duration / jumpTime;
        }

        public override void PlaySpoiledAnimation()
        {
            cookingProcessRenderer.enabled = true;
            
            cookingProcessAnimator.AnimationName = spoiledProductAnimation;
            // The spoiled clip loops at whatever time scale the previous stage left.
            cookingProcessAnimator.loop = true;
        }

        public override void Stop()
        {
            // An empty animation name clears track 0.
            cookingProcessAnimator.AnimationName = string.Empty;
        }

        public override void Reset()
        {
            cookingProcessAnimator.AnimationName = rawProductAnimation;
            // Zero time scale holds the raw clip still until a play method sets a new scale.
            cookingProcessAnimator.timeScale = 0;
            cookingProcessAnimator.loop = false;
        }

        public override void Hide()
        {
            cookingProcessRenderer.enabled = false;
            // Mixes track 0 out to the setup pose over 0.1 seconds while the renderer is already
            // off.
            cookingProcessAnimator.state.SetEmptyAnimation(0, 0.1f);
        }

        public override void Pause()
        {
            beforePauseTimeScale = cookingProcessAnimator.timeScale;
            cookingProcessAnimator.timeScale = 0;
        }

        public override void Resume()
        {
            cookingProcessAnimator.timeScale = beforePauseTimeScale;
        }
    }
}
