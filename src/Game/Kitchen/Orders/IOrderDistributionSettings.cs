/*
 * Order distribution settings: visitor and product counts, product ids and weights, and generators
 * for order sizes within a MinMax limit and for products drawn from given items.
 */
using System.Collections.Generic;
using Core;

namespace Game.Kitchen.Orders
{
    public interface IOrderDistributionSettings
    {
        int numberOfVisitors { get; }
        int numberOfProducts { get; }
        List<string> productsId {get;}
        List<float> productWeights {get;}
        IOrderSizeGenerator GetOrderGenerator(MinMax orderLimit);
        IProductGenerator GetProductGenerator(IOrderItem[] availableProducts);
    }
}
