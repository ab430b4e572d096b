/*
 * Consumer that accepts products, gives a transfer target, and has a consume priority.
 */
using UnityEngine;

namespace Game.Kitchen.Core
{
    public interface IProductConsumer
    {
        bool CanTakeProduct(IProduct product);
        IProductTransferTarget GetTransferTarget();
        int consumePriority { get; }
    }
}
