/*
 * Drives a two-layer Spine clock. PlayCooking stretches the foreground's timer_cook clip so it
 * lasts the requested cooking time. PlaySpoiled switches to the burn clip over an animated
 * background. Both store a callback that runs when the foreground state raises Complete. Pause and
 * Resume freeze both layers and then restore them, saving the foreground's computed speed in
 * between.
 */
using Spine;
using Spine.Unity;
using UnityEngine;

namespace Game.Kitchen.Utensils
{
    public class CookingTimer : MonoBehaviour
    {
        /// <summary>
        /// Callback signature stored by PlayCooking and PlaySpoiled and run from
        /// OnTimerAnimationFinished.
        /// </summary>
        public delegate void OnTimerCompletedDelegate();

        [Tooltip("Used to change the animation background (static or dynamic for spoiled state).")]
        public SkeletonAnimation animationBackground;

        [Tooltip("Used to change the timer clock face (cooking or spoiled).")]
        public SkeletonAnimation animationForeground;

        /// <summary>
        /// Holds only the callback from the most recent Play call, because each call replaces it.
        /// </summary>
        private OnTimerCompletedDelegate OnTimerCompleted;
        /// <summary>
        /// Written by Pause and read back by Resume. It starts at 0, so calling Resume without an
        /// earlier Pause leaves the foreground frozen.
        /// </summary>
        private float timeScaleBeforePause;

        /// <summary>
        /// Editor context-menu action that shows the idle cooking face without forcing a skeleton
        /// rebuild (Initialize(false)).
        /// </summary>
        [ContextMenu("Normal")]
        void SetTimer()
        {
            animationBackground.Initialize(false);
            animationBackground.AnimationName = "bg_static";

            animationForeground.Initialize(false);
            animationForeground.AnimationName = "timer_cook";

        }

        public TrackEntry PlayCooking(float duration, OnTimerCompletedDelegate onTimerCompletedCallback)
        {
            animationBackground.Initialize(true);
            animationBackground.AnimationName = "bg_static";

            animationForeground.Initialize(true);
            animationForeground.AnimationName = "timer_cook";
            // The speed is the clip length divided by the wanted time. For example, a 2 s clip
            // with duration 10 gives TimeScale 0.2, so the clip ends after 10 s.
            animationForeground.state.TimeScale = animationBackground.skeleton.Data.FindAnimation("timer_cook").duration / duration;
            animationForeground.state.Complete += OnTimerAnimationFinished;

            OnTimerCompleted = onTimerCompletedCallback;
            // Returns the track-0 entry so the caller can follow the cooking clip's progress.
            return animationForeground.state.GetCurrent(0);
        }

        public void PlaySpoiled(float duration, OnTimerCompletedDelegate onTimerCompletedCallback)
        {
            animationBackground.state.SetAnimation(0,"bg_anim",true);
            // Queues the coloured loop after two thirds of the duration; for duration 9 it starts
            // 6 s in.
            animationBackground.state.AddAnimation(0, "bg_anim_colour", true, 2f*duration/3f);

            animationForeground.AnimationName = "timer_burn";
            // Rewinds the burn clip so it starts from its first frame.
            animationForeground.state.GetCurrent(0).TrackTime = 0;
            animationForeground.state.TimeScale = animationBackground.skeleton.Data.FindAnimation("timer_burn").duration / duration;
            // Removing the handler before adding it stops this call from adding a second
            // subscription on top of the one made by PlayCooking.
            animationForeground.state.Complete -= OnTimerAnimationFinished;
            animationForeground.state.Complete += OnTimerAnimationFinished;

            OnTimerCompleted = onTimerCompletedCallback;
        }

        private void OnTimerAnimationFinished(TrackEntry track)
        {
            if (this.OnTimerCompleted != null)
                OnTimerCompleted.Invoke();
        }

        public void Pause()
        {
            // Only the foreground speed is saved, because the background is always restored to
            // normal speed in Resume.
            timeScaleBeforePause = animationForeground.state.TimeScale;
            animationForeground.state.TimeScale = 0;
            animationBackground.state.TimeScale = 0;
        }

        public void Resume()
        {
            animationForeground.state.TimeScale = timeScaleBeforePause;
            animationBackground.state.TimeScale = 1;
        }
    }
}
