/*
 * Drives a visitor's renderer through enter, mood and leaving animations; enter and the three mood
 * animations take a duration, while leaving, thanks and satisfied take none, and thanks and
 * satisfied report completion through their own events.
 */
using System;

namespace Game.Kitchen.Visitors.Animations
{
    public interface IVisitorRendererStateMachine
    {
        event Action OnThanksAnimationFinished;
        event Action OnSatisfiedAnimationFinished;
        int SortingOrder { set; }
        void PlayEnterAnimation (float duration);
        void PlayHappyAnimation (float duration);
        void PlayWarriedAnimation (float duration);
        void PlayAngryAnimation (float duration);
        void PlayAngryLeavingAnimation ();
        void PlayHappyLeavingAnimation ();
        void PlayThanksAnimation ();
        void PlaySatisfiedAnimation ();
        void Pause ();
        void Resume ();
    }
}
