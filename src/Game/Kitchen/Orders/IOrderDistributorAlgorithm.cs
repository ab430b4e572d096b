/*
 * An order distributor: GetOrder returns an order; hasOrders reports availability.
 */
namespace Game.Kitchen.Orders {
    
    public interface IOrderDistributorAlgorithm {
        bool    hasOrders { get; }
        IOrder  GetOrder();
    }
}
