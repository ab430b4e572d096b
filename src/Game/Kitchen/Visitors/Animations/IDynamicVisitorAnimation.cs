/*
 * Visitor animation with a full duration, played over a given duration or stopped.
 */
namespace Game.Kitchen.Visitors.Animations
{
    public interface IDynamicVisitorAnimation
    {
        float fullDuration { get; }
        void Play(float duration);
        void Stop();
    }
}
