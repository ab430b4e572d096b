/*
 * Enumerable spawner updated by delta time; can force a spawn or add wave visitors.
 */
using System.Collections.Generic;
using Game.Data.Levels;

namespace Game.Kitchen.Visitors.Spawning
{
    public interface ISpawner : IEnumerable<IVisitor>
    {
        void Update(float deltaTime);
        void ForceSpawnVisitor();
        void AdditionalVisitors (WaveSettings waveSettings);
    }
}
