/*
 * Picks the first free spawn point in the order the points set gives for the entrance, or returns
 * null when none is free. Which point counts as first depends only on that order.
 */
using Game.Data.Levels;

namespace Game.Kitchen.Visitors.Spawning
{
    public class NearestSpawnPointSelector : ISpawnPointSelector
    {
        private readonly ISpawnPointsSet points;

        public NearestSpawnPointSelector(ISpawnPointsSet points)
        {
            this.points = points;
        }
        
        public ISpawnPoint SelectPointFor(KitchenEntrance entrance)
        {
            foreach (ISpawnPoint spawnPoint in points.GetPoints(entrance))
            {
                if (spawnPoint.free)
                    return spawnPoint;
            }
            
            return null;
        }
    }
}
