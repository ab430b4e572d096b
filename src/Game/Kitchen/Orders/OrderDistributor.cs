/*
 * Hands out orders from the front algorithm of a repository. When that algorithm reports no orders
 * left, it is popped and the next one serves the order.
 */
namespace Game.Kitchen.Orders {
    public class OrderDistributor {
        
        public OrderDistributor(IOrderAlgorithmRepository algorithmRepository) {
            this.algorithmRepository = algorithmRepository;
        }

        
        /// <summary>
        /// Pops at most one algorithm per call, and the repository must not be empty when this
        /// runs.
        /// </summary>
        public IOrder GetOrder() {
            if (!hasOrders) {
                TryStartNextAlgorithm();
            }
            return GenerateNewOrder();
        }

        private bool hasOrders => algorithmRepository.PeekAlgorithm().hasOrders;

        private void TryStartNextAlgorithm() {
            algorithmRepository.PopAlgorithm();
        }

        private IOrder GenerateNewOrder() {
            return algorithmRepository.PeekAlgorithm().GetOrder();
        }

        private readonly IOrderAlgorithmRepository algorithmRepository;
    }
}
