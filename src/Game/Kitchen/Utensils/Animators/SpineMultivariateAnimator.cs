/*
 * Plays the cooking animation looped or the waiting animation once on track 0 of a Spine skeleton;
 * each switch calls Update(0) so the new animation's first pose is applied at once without
 * advancing time.
 */
using Spine.Unity;
using UnityEngine;

namespace Game.Kitchen.Utensils.Animators
{
    [RequireComponent(typeof(SkeletonAnimation))]
    public class SpineMultivariateAnimator : MultivariateAnimator
    {
        /// <summary>
        /// Both names are picked in the inspector from the skeleton's animations.
        /// </summary>
        [Tooltip("Used to render the waiting multivariate state.")] [Spine.Unity.SpineAnimation] [SerializeField] private string waitingAnimation;
    
        [Tooltip("Used to render the cooking multivariate state.")] [Spine.Unity.SpineAnimation] [SerializeField] private string cookingAnimation;
        
        private SkeletonAnimation animator;
        
        private void Awake()
        {
            animator = GetComponent<SkeletonAnimation>();
        }
        
        public override void PlayCookingAnimation()
        {
            animator.state.SetAnimation(0, cookingAnimation, true);
            animator.Update(0);
        }

        public override void PlayWaitingAnimation()
        {
            animator.state.SetAnimation(0, waitingAnimation, false);
            animator.Update(0);
        }
    }
}
