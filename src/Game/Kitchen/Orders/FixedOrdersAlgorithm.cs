/*
 * Turns comma-separated product lists into a queue of ready orders at construction, then hands
 * them out one per GetOrder call in input order. Each token is matched against the available
 * products with the weight-id helper, and tokens with no match are skipped.
 */
using System;
using System.Collections.Generic;

namespace Game.Kitchen.Orders
{
	public class FixedOrdersAlgorithm : IOrderDistributorAlgorithm
	{
		private Queue<IOrder> orders;

		public bool hasOrders => orders.Count > 0;

		public FixedOrdersAlgorithm(string[] fixedOrders,IOrderItem[] availableProducts, IOrderFabric orderFabric)
		{
			FillOrdersQueue(fixedOrders, availableProducts, orderFabric);
		}

		private void FillOrdersQueue(string[] fixedOrders, IOrderItem[] availableProducts, IOrderFabric orderFabric)
		{
			orders = new Queue<IOrder>(fixedOrders.Length);

			for (int i = 0; i < fixedOrders.Length; i++)
			{
				var productsInOrder = fixedOrders[i].Split(',');
				AddOrderToQueue(productsInOrder, availableProducts, orderFabric);
			}
		}

		private void AddOrderToQueue(string[] productsInOrder, IOrderItem[] availableProducts, IOrderFabric orderFabric)
		{
			var order = orderFabric.CreateOrder();

			for (int i = 0; i < productsInOrder.Length; i++)
			{
				var product = Array.Find(availableProducts,
					(IOrderItem p) => OrderDistributorHelper.IsEqualProductWeightId(productsInOrder[i], p.productId));

				if (product != null)
				{
					order.AddItem(order.totalItems, product);
				}
			}

			// An entry whose tokens all fail to match is dropped, so the queue can hold fewer
			// orders than the input array.
			if (order.totalItems > 0)
			{
				orders.Enqueue(order);
			}
		}

		public IOrder GetOrder()
		{
			// Queue.Dequeue throws on an empty queue, so callers check hasOrders first.
			return orders.Dequeue();
		}
	}

}
