/*
 * Starts a visitor queue from queue settings and returns it.
 */
namespace Game.Kitchen.Visitors.Spawning
{
    public interface IVisitorQueueRunner
    {
        IVisitorQueue RunQueueWith (IVisitorsQueueSettings settings);
    }
}
