/*
 * Fades a Spine skeleton's alpha by running a coroutine on the skeleton component itself, so the
 * fade advances once per frame. SetInvisible snaps alpha to zero and StartFadeOut interpolates
 * from the current alpha to the end value; both do nothing while the skeleton's object is inactive
 * in the hierarchy.
 */
using System.Collections;
using Core;
using Spine.Unity;
using UnityEngine;

namespace Game.Kitchen.Utensils.Animations
{
    public class AnimatedFadeOutAnimation : IFadeOutAnimation
    {
        private SkeletonAnimation animator;

        public AnimatedFadeOutAnimation(SkeletonAnimation animator)
        {
            this.animator = animator;
        }

        public void SetInvisible()
        {
            if (animator.gameObject.activeInHierarchy)
            {
                animator.skeleton.a = 0;            
            }
        }

        public void StartFadeOut(float endValue, float duration)
        {
            if(animator.gameObject.activeInHierarchy)
            {
                animator.StartCoroutine(ChangingAlfa(endValue, duration));
            }
        }

        private IEnumerator ChangingAlfa(float endValue, float duration)
        {
            var currentTime = 0f;
            var startValue = animator.skeleton.a;

            while (currentTime < duration)
            {
                animator.skeleton.a = Mathf.Lerp(startValue, endValue, (currentTime / duration));
                currentTime += Time.deltaTime;
                yield return new WaitForEndOfFrame();
            }
            
            // The loop exits before the lerp factor reaches 1, so the exact end value is set here.
            animator.skeleton.a = endValue;
        }
    }
}
