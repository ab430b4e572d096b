/*
 * Picks a random product, or replacement products for an order's current items.
 */
namespace Game.Kitchen.Orders
{
    public interface IProductGenerator
    {
        IOrderItem  GetRandomProduct();
        IOrderItem[] GetRandomProductsForChange(IOrderItem[] currentItems);

    }
}
