/*
 * Gives random order sizes and whether more orders are available.
 */
namespace Game.Kitchen.Orders
{
    public interface IOrderSizeGenerator
    {
        bool hasOrders { get; }
        int GetRandomOrderSize();
    }
}
