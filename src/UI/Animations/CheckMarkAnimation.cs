/*
 * Plays a check mark Spine animation and reports when it ends. Play resets the skeleton and starts
 * a coroutine. The coroutine plays check_paint once, waits for it to complete, holds check_stay
 * for a quarter second, runs the callback and then switches to check_none.
 */
using System;

namespace UI.Animations
{
    using System.Collections;

    using Spine;
    using Spine.Unity;

    using UnityEngine;

    public class CheckMarkAnimation : MonoBehaviour
    {
        [SerializeField]
        private SkeletonGraphic _animation;
        
        //Spine animation
        private void OnEnable()
        {
            _animation.Update(0f);
        }
        
        public void Play(Action callback)
        {
            _animation.Initialize(true);
            StartCoroutine(WaitAnims(callback));
        }

        IEnumerator WaitAnims(Action callback)
        {
            TrackEntry currentState = _animation.AnimationState.SetAnimation(0, "check_paint", false);

            // Polled at each frame end; disabling the object stops the coroutine, so the callback
            // would not run.
            while (!currentState.IsComplete)
            {
                yield return new WaitForEndOfFrame();
            }

            _animation.AnimationState.SetAnimation(0, "check_stay", false);
            yield return new WaitForSeconds(0.25f);
            
            callback();
            
            _animation.AnimationState.SetAnimation(0, "check_none", false);
        }
    }
}
