/*
 * Transfer destination giving a position and scale, notified when a product transfer starts and
 * completes.
 */
using UnityEngine;

namespace Game.Kitchen.Core
{
    public interface IProductTransferTarget
    {
        Vector3 position { get; }
        Vector3 scale { get; }
        void OnProductTransferStarted(IProduct product);
        void OnProductTransferCompleted();
    }
}
