/*
 * Plays one named animation once through an IVisitorAnimator and reports its end as
 * OnPlayerFinished. Play subscribes before starting, the handler unsubscribes itself, and Stop
 * only unsubscribes without halting the animator.
 */
using System;

namespace Game.Kitchen.Visitors.Animations {
  public class TransitionAnimationPlayer : ITransitionAnimationPlayer {
    /// <inheritdoc />
    /// 
    public event Action OnPlayerFinished;

    /// <inheritdoc />
    /// 
    public float oneLoopDuration {
      get; private set;
    }

    private string animation;
    private IVisitorAnimator animator;
    private float timeScale;

    public TransitionAnimationPlayer(string animation, IVisitorAnimator animator, float timeScale = 1) {
      this.animator = animator;
      this.animation = animation;
      this.timeScale = timeScale;
      // Scaled by timeScale: for example, a 2 second animation at 0.5 lasts 4 seconds.
      this.oneLoopDuration = animator.GetDuration(animation) / timeScale;
    }

    public void Play() {
      animator.OnAnimationFinished += OnAnimationFinished;
      animator.Play(animation, timeScale);
    }

    private void OnAnimationFinished() {
      animator.OnAnimationFinished -= OnAnimationFinished;
      OnPlayerFinished?.Invoke();
    }

    public void Stop() {
      animator.OnAnimationFinished -= OnAnimationFinished;
    }
  }
}
