/*
 * Base for utensils that accept products. In Start it registers with the head waiter singleton as
 * a product consumer, and on destroy it unregisters, skipping that step if the singleton is
 * already gone. Subclasses decide which products they take and supply the transfer target.
 */
using Core;
using Game.Kitchen.Core;

namespace Game.Kitchen.Utensils
{

    using UnityEngine;

    public abstract class ConsumerUtensil : ProductSourceUtensil, IProductConsumer
    {
        public abstract bool CanTakeProduct(IProduct product);
        public abstract IProductTransferTarget GetTransferTarget();

        protected override void Start()
        {
            base.Start();
            Singleton<HeadWaiter>.main.RegisterProductConsumer(this);
        }

        protected override void OnDestroy()
        {
            if (Singleton<HeadWaiter>.main != null)
            {
                Singleton<HeadWaiter>.main.UnRegisterProductConsumer(this);
            }
            base.OnDestroy();
        }
    }
}
