/*
 * Accumulates elapsed game time from zero by adding each Update's delta.
 */
using Core;

namespace Game.Kitchen.Visitors.Spawning
{
    public class SpawnTimer : IGameTimeProvider
    {
        public SpawnTimer()
        {
            gameDuration = 0f;
        }
        
        public void Update(float dt)
        {
            gameDuration += dt;
        }

        public float gameDuration { get; private set; }
    }
}
