/*
 * Plays named animations at a time scale, reports named durations, can interrupt, and raises
 * OnAnimationFinished.
 */
using System;

namespace Game.Kitchen.Visitors.Animations
{
    public interface IVisitorAnimator
    {
        event Action OnAnimationFinished;
        void Play (string animationName, float timeScale);
        float GetDuration (string animationName);
        void Interrupt ();
    }
}
