/*
 * Selects a spawn point for a given kitchen entrance.
 */
namespace Game.Kitchen.Visitors.Spawning
{
    public interface ISpawnPointSelector
    {
        ISpawnPoint SelectPointFor(KitchenEntrance entrance);
    }
}
