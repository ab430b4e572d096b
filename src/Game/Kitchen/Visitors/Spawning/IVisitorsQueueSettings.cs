/*
 * Three cooldowns, for the first visitor, between visitors and for spawning, plus the total
 * visitor count.
 */
namespace Game.Kitchen.Visitors.Spawning
{
    public interface IVisitorsQueueSettings
    {
        float FirstVisitorCooldown { get; }
        float BetweenVisitorsCooldown { get; }
        float SpawnVisitorCooldown { get; }
        int TotalVisitors { get; }
    }
}
