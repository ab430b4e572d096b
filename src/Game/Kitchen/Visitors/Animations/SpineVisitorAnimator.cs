using Spine;
using Spine.Unity;
using System;
using System.Collections;
using UnityEngine;

namespace Game.Kitchen.Visitors.Animations {
  /// <summary>
  /// Drives a single Spine SkeletonAnimation on track 0 only; pause state is kept here so that
  /// animations started while paused begin frozen.
  /// </summary>
  public class SpineVisitorAnimator : IVisitorAnimator {
    public event Action OnAnimationFinished;

    private SkeletonAnimation animator;
    private float timescaleBeforePause;
    private bool paused;

    public SpineVisitorAnimator(SkeletonAnimation animator) {
      this.animator = animator;
    }

    public float GetDuration(string animationName) {
      return animator.skeleton.data.FindAnimation(animationName).Duration;
    }

    /// <summary>
    /// Plays a specified animation at a current track with a specified speed and invokes OnAnimationFinished when
    /// animation is ended.
    /// </summary>
    /// <param name="animationName">Name of animation which should be played.</param>
    /// <param name="timeScale">World timescale of animation.</param>
    public void Play(string animationName, float timeScale = 1f) {
      // Clearing the track and resetting slots first keeps attachments or colors keyed by the
      // previous animation from leaking into the new one.
      animator.AnimationState.ClearTrack(0);
      animator.Skeleton.SetSlotsToSetupPose();
      // Not looped, so Complete fires once per Play and callers chain the next animation
      // themselves.
      TrackEntry track = animator.AnimationState.SetAnimation(0, animationName, false);
      track.TimeScale = timeScale;

      // invokes OnAnimationFinished each time the animation completes
      track.Complete += delegate { OnAnimationFinished?.Invoke(); };

      // call update to apply pose to renderer mesh.
      animator.Update(0);

      // A Play issued while paused must start frozen; this also overwrites the saved timescale
      // with the new track's speed.
      if (paused) {
        PauseActiveTrack(track);
      }
    }

    /// <summary>
    /// Interrupts current animation. 
    /// - If current animation has been played for less then a half, then plays animation backward;
    /// - If current animation has been played for more then a half then speeds it up by 2 times to 
    /// shorten visual line breaking;
    /// - If animation has been ended, then invokes completion callback;
    /// </summary>
    public void Interrupt() {
      // Assumes track 0 has a current entry; calling this before any Play throws on a null track.
      TrackEntry track = animator.AnimationState.GetCurrent(0);

      // Example: AnimationTime 0.3 of Duration 1.0 gives 0.3, so it rewinds; 0.7 speeds up; 1.0 or
      // more reports finished at once.
      float playProgress = track.AnimationTime / track.Animation.Duration;
      if (playProgress < 0.5f) {
        animator.StartCoroutine(PlayBackward());
      } else if (playProgress < 1f) {
        track.TimeScale = 2f;
      } else {
        OnAnimationFinished?.Invoke();
        return;
      }

      // The speed just set is saved as the resume speed, then frozen, so Resume restores 2 or -2
      // rather than the older speed.
      if (paused) {
        PauseActiveTrack(animator.AnimationState.GetCurrent(0));
      }
    }

    /// <summary>
    /// Runs backward at double speed until the start is passed, then holds the pose and reports
    /// completion just like a forward finish.
    /// </summary>
    private IEnumerator PlayBackward() {
      TrackEntry track = animator.AnimationState.GetCurrent(0);
      track.TimeScale = -2f;
      // The loop keeps running while paused, because a timescale of 0 leaves AnimationTime
      // unchanged.
      while (track.AnimationTime >= 0) {
        yield return null;
      }
      track.TimeScale = 0;
      OnAnimationFinished?.Invoke();
    }

    public void Pause() {
      if (!paused) {
        TrackEntry track = animator.AnimationState.GetCurrent(0);
        // With no track playing, only the flag is set; the next Play applies the pause.
        if (track != null) {
          PauseActiveTrack(track);
        }
        paused = true;
      }
    }

    /// <summary>
    /// Remembers one speed only, so each call replaces the value Resume will restore.
    /// </summary>
    private void PauseActiveTrack(TrackEntry track) {
      timescaleBeforePause = track.TimeScale;
      track.TimeScale = 0;
    }

    public void Resume() {
      if (paused) {
        TrackEntry track = animator.AnimationState.GetCurrent(0);
        if (track != null) {
          track.TimeScale = timescaleBeforePause;
        }
        paused = false;
      }
    }
  }
}
