/*
 * Plays at a time scale for loopsTotal loops; raises OnPlayerFinished; exposes one loop's
 * duration.
 */
using System;

namespace Game.Kitchen.Visitors.Animations
{
    public interface IVisitorAnimationPlayer
    {
        event Action OnPlayerFinished;
        float oneLoopDuration { get; }
        void Play(float timeScale, int loopsTotal);
        void Stop();
    }
}
