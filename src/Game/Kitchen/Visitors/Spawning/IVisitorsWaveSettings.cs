/*
 * A wave pairs queue settings with a start-wave policy.
 */
namespace Game.Kitchen.Visitors.Spawning
{
public interface IVisitorsWaveSettings
    {
        IVisitorsQueueSettings queueSettings { get; }
        IStartWavePolicy startWavePolicy { get; }
    }
}
