/*
 * Creates a new, empty Order on each call.
 */
namespace Game.Kitchen.Orders {
	public class OrderFabric : IOrderFabric {
		public OrderFabric() { }

		public IOrder CreateOrder() =>
			new Order();
	}
}
