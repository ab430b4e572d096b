/*
 * Builds random orders on demand. The distribution settings supply a size generator bounded by the
 * order limit and a product generator over the available products. Each GetOrder asks the fabric
 * for an empty order and fills it, while whether more orders remain is read only from the size
 * generator.
 */
using Core;

namespace Game.Kitchen.Orders
{
	public class FiniteRandomOrdersAlgorithm : IOrderDistributorAlgorithm
	{
		private IOrderSizeGenerator ordersSizeGenerator;
		private IProductGenerator productsGenerator;

		private IOrderFabric orderFabric;
		
		public FiniteRandomOrdersAlgorithm(IOrderDistributionSettings ds, IOrderItem[] availableProducts, IOrderFabric orderFabric, MinMax orderLimit)
		{
			this.orderFabric = orderFabric;

			ordersSizeGenerator = ds.GetOrderGenerator(orderLimit);
			productsGenerator = ds.GetProductGenerator(availableProducts);
		}

		public bool hasOrders => ordersSizeGenerator.hasOrders;

		public IOrder GetOrder()
		{
			IOrder order = orderFabric.CreateOrder();
			
			// The size is drawn once, in the loop initializer, so a drawn size of 3 gives exactly
			// three random products at indices 0, 1 and 2.
			for (int i = 0, totalProducts = GetOrderSize(); i < totalProducts; i++)
			{
				order.AddItem(i, GetOrderProduct());
			}
			
			return order;
		}

		public void ChangeOrderItems(IOrder order, IOrderItem[] excludingItems)
		{
			IOrderItem[] newProducts = productsGenerator.GetRandomProductsForChange(excludingItems);

			for (int i = 0; i < newProducts.Length; i++)
			{
				order.AddItem(i, newProducts[i]);
			}
		}

		private IOrderItem GetOrderProduct()
		{
			return productsGenerator.GetRandomProduct();
		}

		private int GetOrderSize()
		{
			return ordersSizeGenerator.GetRandomOrderSize();
		}
	}
}
