/*
 * Holds the delegate for changing an order's items while excluding some.
 */
namespace Game.Kitchen.Orders
{
    public static class OrderDelegateHelper
    {
        public delegate void NeedChangeOrderItems(IOrder order, IOrderItem[] excludingItems);
    }
}
