/*
 * Order factory with a single method, CreateOrder.
 */
namespace Game.Kitchen.Orders
{
    public interface IOrderFabric
    {
        IOrder CreateOrder();
    }
}
