/*
 * Updated by delta time, says if spawning is allowed, hears removals and the next wave.
 */
using Game.Data.Levels;

namespace Game.Kitchen.Visitors.Spawning
{
    public interface ISpawnLaw
    {
        bool spawningAllowed { get; }
        void Update(float deltaTime);
        void RemoveOneVisitor();
        void NextWaveWillBe(WaveSettings nextWave);
    }
}
