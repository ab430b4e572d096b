/*
 * Fail condition with event, booster header and analytics strings and a cause; Subscribe takes a
 * callback receiving the failing condition.
 */
using System;
using UI.Kitchen;

namespace Game.Levels
{
    public interface ILevelCondition
    {
        string conditionEvent { get; }
        string boosterHeaderId { get; }
        string AnalyticsFailString { get; }
        LevelFailCause failCause { get; }
        void Subscribe(Action<ILevelCondition> onFailCondition);
        void Unsubscribe();
        void ProlongGame();
    }
}
