/*
 * Spawn points per entrance, listed or fetched by index; GetPoint defaults to Left.
 */
using System.Collections.Generic;

namespace Game.Kitchen.Visitors.Spawning
{
    public interface ISpawnPointsSet
    {
        IEnumerable<ISpawnPoint> GetPoints(KitchenEntrance entrance);
        ISpawnPoint GetPoint(int i, KitchenEntrance entrance = KitchenEntrance.Left);
    }
}
