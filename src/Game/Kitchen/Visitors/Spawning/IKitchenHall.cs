/*
 * Visitor counter that adds visitors with entry position, destination point and entrance.
 */
namespace Game.Kitchen.Visitors.Spawning
{
    public interface IKitchenHall : IKitchenVisitorsCounter
    {
        void AddVisitor (IVisitor visitor, float entrancePosition, ISpawnPoint destination, KitchenEntrance enterance);
    }
}
