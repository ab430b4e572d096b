/*
 * Says whether the next visitor wave can start now.
 */
namespace Game.Kitchen.Visitors.Spawning
{
    public interface IStartWavePolicy
    {
        bool canStartNextWave { get; }
    }
}
