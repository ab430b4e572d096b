/*
 * Holds a level's visitor and product totals and product weights, minus what fixed orders already
 * cover. It builds the size and product generators from those reduced counts.
 */
using System.Collections.Generic;
using Core;
using Core.Data.Levels;

namespace Game.Kitchen.Orders {
    /// <summary>
    /// Определяет настройки программы генерирующей заказы
    /// </summary>
    public class OrderDistributionSettings : IOrderDistributionSettings {
        public OrderDistributionSettings(DWeights levelWeights, int totalVisitors, int totalProducts, string[] fixedOrders) {
            numberOfVisitors = totalVisitors;
            numberOfProducts = totalProducts;
            // Missing lists become empty, so weight lookups find nothing and every product falls
            // back to the default weight of 1 in ProductsGenerator.
            productsId = levelWeights.Products ?? new List<string>();
            productWeights = levelWeights.Weights ?? new List<float>();
            if (fixedOrders != null) {
                RemoveFixedOrders(fixedOrders);
            }
        }

        /// <summary>
        /// Each fixed order takes one visitor, plus one product per comma-separated entry. For
        /// example, fixed orders "a,b" and "c" remove 2 visitors and 3 products.
        /// </summary>
        private void RemoveFixedOrders(string[] fixedOrders) {
            numberOfVisitors -= fixedOrders.Length;
            var countProductsInFixedOrders = 0;
            for (int i = 0; i < fixedOrders.Length; i++) {
                countProductsInFixedOrders += fixedOrders[i].Split(',').Length;
            }
            numberOfProducts -= countProductsInFixedOrders;
        }
        
        public int numberOfVisitors { get; private set; }

        public int numberOfProducts { get; private set; }

        public List<string> productsId { get; private set; }

        public List<float> productWeights { get; private set; }

        public float deltaTotalPrice { get; private set; }

		public IOrderSizeGenerator GetOrderGenerator(MinMax orderLimit) {
			return new OrderSizeGenerator(numberOfVisitors, numberOfProducts, orderLimit);
		}

		public IProductGenerator GetProductGenerator(IOrderItem[] availableProducts) {
			return new ProductsGenerator(availableProducts, this);
		}
	}
}
