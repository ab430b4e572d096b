/*
 * An order holding totalItems items, read and set by index.
 */
namespace Game.Kitchen.Orders
{
    public interface IOrder
    {
        int     totalItems { get; }
    
        IOrderItem  GetItemAt(int itemIndex);
        void        AddItem(int itemIndex, IOrderItem item);
    }
}
