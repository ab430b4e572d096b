using System;

namespace Game.Kitchen.Visitors.Animations {
  /// <summary>
  /// Plays a specified array of animations in a specified timescale and a specified number of time. Class is used
  /// to wrap dealing with Spine animations playing API. Player is also able to notify by event when animation has been 
  /// completed.
  /// </summary>
  public class VisitorAnimationPlayer : IVisitorAnimationPlayer {
    /// <inheritdoc />
    /// 
    public event Action OnPlayerFinished;

    /// <inheritdoc />
    /// 
    public float oneLoopDuration { get; private set; }

    private IVisitorAnimator animator;
    private string[] animations;
    private int currentAnimation;
    private int loopsLeft;
    private float timeScale;

    /// <summary>
    /// oneLoopDuration sums the raw lengths and ignores the timeScale given later to Play; for
    /// example, 1.2s and 0.8s give 2.0s.
    /// </summary>
    public VisitorAnimationPlayer(string[] animations, IVisitorAnimator animator) {
      this.animator = animator;
      this.animations = animations;
      foreach (string animation in animations) {
        oneLoopDuration += animator.GetDuration(animation);
      }
    }

    private void OnAnimationFinished() {
      currentAnimation++;
      // Wrapping past the last animation ends one loop; for example, 3 animations with loopsTotal
      // 2 play 6 animations before finishing.
      if (currentAnimation >= animations.Length) {
        currentAnimation = 0;
        loopsLeft--;
      }
      if (loopsLeft > 0) {
        PlayCurrentAnimation();
      } else {
        FinishPlay();
      }
    }

    public void Play(float timeScale, int loopsTotal) {
      this.timeScale = timeScale;
      this.loopsLeft = loopsTotal;
      this.currentAnimation = 0;
      // With zero or fewer loops nothing plays and OnPlayerFinished never fires.
      if (loopsTotal > 0) {
        animator.OnAnimationFinished += OnAnimationFinished;
        PlayCurrentAnimation();
      }
    }

    private void PlayCurrentAnimation() {
      animator.Play(animations[currentAnimation], timeScale);
    }

    private void FinishPlay() {
      Stop();
      OnPlayerFinished?.Invoke();
    }

    public void Stop() {
      animator.OnAnimationFinished -= OnAnimationFinished;
    }

  }
}
