/*
 * Queue updated by time since last request, with hasVisitor, DequeueVisitor and finished.
 */
namespace Game.Kitchen.Visitors.Spawning
{
    public interface IVisitorQueue
    {
        bool finished { get; }
        void Update(float deltaTimeSinceLastRequest);
        bool hasVisitor { get; }
        void DequeueVisitor();
    }
}
