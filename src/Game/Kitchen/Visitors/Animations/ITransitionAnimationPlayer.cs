/*
 * Plays a transition animation with a known loop duration and raises OnPlayerFinished.
 */
using System;

namespace Game.Kitchen.Visitors.Animations
{
    public interface ITransitionAnimationPlayer
    {
        event Action OnPlayerFinished;
        float oneLoopDuration { get; }
        void Play();
        void Stop();
    }
}
