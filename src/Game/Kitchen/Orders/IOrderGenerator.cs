/*
 * Generates an order size and the products to fill it.
 */
namespace Game.Kitchen.Orders
{
    public interface IOrderGenerator
    {
        int             GetOrderSize();
        IOrderItem      GetOrderProduct();
    }
}
