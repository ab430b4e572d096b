/*
 * Abstract base for bowls that hand out an unlimited supply of the product that subclasses give
 * through GetBowlProduct. A tap stores that product as ready. TransferProductTo sends it to the
 * target, using the first idle child transfer animation. When no animation is idle, it completes
 * the transfer at once. The ready product is cleared after each transfer or refusal. A level reset
 * leaves the bowl unchanged.
 */
using System.Linq;
using UnityEngine;
using Core;
using Game.Kitchen.Core;
using Game.Kitchen.Products;
using Game.Kitchen.Utensils.Animations;
using Game.Kitchen.Input;

namespace Game.Kitchen.Utensils
{
    public abstract class ProductBowl : ProductSourceUtensil, ITouchDownIteractive
    {
        [Tooltip("True if the product in the bowl can be used a the very first ingredient for some complex product.")]
        public bool containsProductBase;
        
        /// <summary>
        /// Filled on tap and cleared after TransferProductTo or CantConsumeProduct, so each tap
        /// yields at most one transfer.
        /// </summary>
        private IProduct readyProduct;
        /// <summary>
        /// Pool of child animations; an inactive game object marks an animation as free to use.
        /// </summary>
        private ProductTransferAnimation[] transferAnimations;
        private UtensilClickAnimation cantConsumeAnimation;
        
        [SerializeField]
        private BoxCollider2D clickCollider;
        
        protected abstract IProduct GetBowlProduct();

        protected override void Awake()
        {
            base.Awake();
            // Unity's overloaded `==` also treats an unassigned or destroyed reference as null, so
            // the fallback runs in both cases.
            if (clickCollider == null) clickCollider = GetComponent<BoxCollider2D>();
            // Children are collected once here, so animations added later are not part of the
            // pool.
            transferAnimations = GetComponentsInChildren<ProductTransferAnimation>();
        }

        protected override void Start()
        {
            base.Start();
            // Registers the collider's game object, which may be a child rather than the bowl
            // itself.
            ActivityHandler.RegisterClickable(this, clickCollider.gameObject);
            cantConsumeAnimation = new UtensilClickAnimation(transform);
        }

        #region IProductSource

        public override IProduct GetReadyProduct()
        {
            return readyProduct;
        }

        #endregion

        #region ITouchDownInteractive

        public void HandleDown()
        {
            readyProduct = GetBowlProduct();
        }

        #endregion

        public override void TransferProductTo(IProductTransferTarget target)
        {
            if (target != null)
            {
                // Takes the first idle animation. If every animation is in flight (for example,
                // two animations and a third quick tap), the product is delivered without any
                // animation.
                ProductTransferAnimation animation = transferAnimations.FirstOrDefault((a) => !a.gameObject.activeSelf);
                if (animation != null)
                {
                    target.OnProductTransferStarted(readyProduct);
                    animation.MoveTo(target.position, target.scale);
                    // The target's completion handler runs when the flying animation reaches the
                    // target.
                    animation.OnFinished = target.OnProductTransferCompleted;
                }
                else
                {
                    target.OnProductTransferStarted(readyProduct);
                    target.OnProductTransferCompleted();
                }
            }
            // Cleared in every case, including a null target, so a stale product is never handed
            // out twice.
            readyProduct = null;
        }

        public override void CantConsumeProduct()
        {
            cantConsumeAnimation.PlayScale();
            readyProduct = null;
        }

        protected override void ClearState()
        {
            // Do nothing
        }
    }
}
