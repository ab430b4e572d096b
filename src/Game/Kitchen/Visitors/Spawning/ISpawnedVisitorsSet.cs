/*
 * Counts spawned visitors and gives each one's left and right edge by index.
 */
namespace Game.Kitchen.Visitors.Spawning
{
    public interface ISpawnedVisitorsSet
    {
        int   totalVisitors   { get; }
        float GetVisitorRightEdge (int visitorIndex);
        float GetVisitorLeftEdge (int visitorIndex);
    }
}
