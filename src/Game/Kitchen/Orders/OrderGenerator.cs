/*
 * Picks order sizes from configured weights and products uniformly from a fixed list, using the
 * helper's cumulative-weight draws.
 */
namespace Game.Kitchen.Orders {
    public class OrderGenerator : IOrderGenerator {
        public OrderGenerator(IOrderItem[] availableProducts, float[] productsInOrderWeights) {
            this.availableProducts = availableProducts;
            GetWeightsForInfinite(productsInOrderWeights);
            SetDefaultWeights();
        }

        /// <summary>
        /// Builds running sums; for example, weights 0.2, 0.5, 0.3 become 0.2, 0.7, 1.0, so
        /// GetOrderSize returns 1, 2 or 3 items with those probabilities.
        /// </summary>
        private void GetWeightsForInfinite(float[] productsInOrderWeights) {
            infiniteWeightsSettings = new float[productsInOrderWeights.Length];
            for (int i = 0; i < infiniteWeightsSettings.Length; i++) {
                infiniteWeightsSettings[i] = productsInOrderWeights[i];
                if (i > 0) {
                    infiniteWeightsSettings[i] += infiniteWeightsSettings[i-1];
                }
            }
        }

        /// <summary>
        /// Running sums 1, 2, ..., n give each product an interval of width one, so every product
        /// is equally likely.
        /// </summary>
        private void SetDefaultWeights() {
            defaultWeights = new float[availableProducts.Length];
            for (int i = 0; i < defaultWeights.Length; i++) {
                defaultWeights[i] = i+1;
            }
        }
        
        public IOrderItem GetOrderProduct() {
            var index = OrderDistributorHelper.GetRandomProductIndex(defaultWeights);
            return availableProducts[index];
        }

        public int GetOrderSize() {
            return OrderDistributorHelper.GetRandomNumberOfItems(infiniteWeightsSettings);
        }
        
        private IOrderItem[] availableProducts;
        private float[] infiniteWeightsSettings;
        private float[] defaultWeights;
    }
}
