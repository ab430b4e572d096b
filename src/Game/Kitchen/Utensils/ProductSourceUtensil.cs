/*
 * Abstract base for utensils that offer products to the HeadWaiter. Awake subscribes ClearState to
 * LEVEL_RESET and Start registers the utensil as a product source; OnDestroy undoes both.
 * Subclasses that override these methods must call the base versions. consumePriority mirrors the
 * utensil's orderNumber.
 */
using Game.Kitchen.Core;
using UnityEngine;
using Core;

namespace Game.Kitchen.Utensils
{
    public abstract class ProductSourceUtensil : Utensil, IProductSource
    {
        public int consumePriority => orderNumber;


        public abstract IProduct GetReadyProduct();
        public abstract void TransferProductTo(IProductTransferTarget target);
        protected abstract void ClearState();
        public abstract void CantConsumeProduct();

        protected virtual void Awake()
        {
            ListenTo("LEVEL_RESET", ClearState);
        }

        protected virtual void Start()
        {
            Singleton<HeadWaiter>.main.RegisterProductSource(this);
        }

        protected virtual void OnDestroy()
        {
            if (Singleton<HeadWaiter>.main != null)
            {
                Singleton<HeadWaiter>.main.UnRegisterProductSource(this);
            }
            Ignore("LEVEL_RESET", ClearState);
        }
    }
}
