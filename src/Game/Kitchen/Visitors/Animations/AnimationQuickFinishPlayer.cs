/*
 * Transition player that cuts off whatever the animator is playing. Play subscribes to the
 * animator's finished event and then calls Interrupt; the next finished event unsubscribes and
 * raises OnPlayerFinished. A zero loop duration means it adds no time to any total length.
 */
using System;

namespace Game.Kitchen.Visitors.Animations
{
    public class AnimationQuickFinishPlayer : ITransitionAnimationPlayer
    {
        private IVisitorAnimator animator;
        
        public event Action OnPlayerFinished;
        
        public AnimationQuickFinishPlayer(IVisitorAnimator animator)
        {
            this.animator = animator;
        }
        
        public float oneLoopDuration => 0f;
        
        public void Play()
        {
            animator.OnAnimationFinished += OnAnimationFinished;
            animator.Interrupt();
        }

        private void OnAnimationFinished()
        {
            // Unsubscribing before notifying means one Play reacts to a single finished event
            // only.
            Stop();
            
            OnPlayerFinished?.Invoke();
        }

        public void Stop()
        {
            animator.OnAnimationFinished -= OnAnimationFinished;
        }
    }
}
