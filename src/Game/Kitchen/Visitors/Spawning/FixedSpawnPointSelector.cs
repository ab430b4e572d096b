/*
 * Returns the first free spawn point in array order, whatever entrance is asked for, or null when
 * every point is occupied.
 */
namespace Game.Kitchen.Visitors.Spawning
{
    public class FixedSpawnPointSelector : ISpawnPointSelector
    {
        ISpawnPoint[] points;

        public FixedSpawnPointSelector(ISpawnPoint[] points)
        {
            this.points = points;
        }

        public ISpawnPoint SelectPointFor(KitchenEntrance entrance)
        {
            for(int i = 0; i < points.Length; i++)
            {
                if(points[i].free)
                {
                    return points[i];
                }
            }

            return null;
        }
    }
}
