/*
 * Peek and Pop give the next order distributor algorithm.
 */
namespace Game.Kitchen.Orders
{
    public interface IOrderAlgorithmRepository
    {
        IOrderDistributorAlgorithm PeekAlgorithm();
        IOrderDistributorAlgorithm PopAlgorithm();
    }
}
