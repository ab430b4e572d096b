/*
 * One product slot of a Multivariate, registered with the HeadWaiter as a product source. Setting
 * isEmpty switches the slot between its empty and full animations. A tap on a full slot raises a
 * one-shot request that GetReadyProduct answers with the parent's product. TransferProductTo hides
 * the slot, plays a flying copy of the product towards the target, and empties the slot once that
 * copy arrives. A LEVEL_RESET message empties the slot.
 */
using UnityEngine;
using Core;
using Game.Kitchen.Utensils.Animators;
using Game.Kitchen.Core;
using Game.Kitchen.Products;
using Game.Audio;
using Game.Kitchen.Input;
using Game.Kitchen.Utensils.Animations;

namespace Game.Kitchen.Utensils
{
    [RequireComponent(typeof(MultivariateSlotAnimator))]
    [RequireComponent(typeof(BoxCollider2D))]
    public class MultivariateSlot : BaseGameEntity, IProductSource, ITouchDownIteractive
    {
        private Multivariate utensil;
        private MultivariateSlotAnimator animator;
        /// <summary>
        /// Backing field for isEmpty; write through the property so the animation stays in step.
        /// </summary>
        private bool empty;

        private ConsumedProductAnimation consumedAnimation;
        private AnimationRenderer consumedAnimationRenderer;
        /// <summary>
        /// Set by HandleDown and consumed by the first GetReadyProduct call that follows.
        /// </summary>
        private bool userWantRemoveProduct;

        public bool isEmpty
        {
            get { return empty; }
            // The setter restarts the matching animation on every assignment, even when the value
            // does not change.
            set
            {
                empty = value;
                if (empty)
                {
                    animator.StartEmptyAnimation();
                }
                else
                {
                    animator.StartFullAnimation();
                }
            }
        }

        /// <summary>
        /// Gives the name of the full animation, which is also the animation shown on the flying
        /// copy during consumption.
        /// </summary>
        public string productAnimationName
        {
            get { return animator.fullAnimation; }
        }

        /// <summary>
        /// Registers with the HeadWaiter and the reset message in Awake; OnDestroy reverses both
        /// steps.
        /// </summary>
        private void Awake()
        {
            animator = GetComponent<MultivariateSlotAnimator>();
            utensil = GetComponentInParent<Multivariate>();

            Game.Kitchen.Input.ActivityHandler.RegisterClickable(this, gameObject);

            Singleton<HeadWaiter>.main.RegisterProductSource(this);
            ListenTo("LEVEL_RESET", ResetState);
        }

        void Start()
        {
            // Runs after Awake has cached the animator, which the isEmpty setter needs.
            isEmpty = true;
            InitConsumedAnimation();
        }

        void OnDestroy()
        {
            if (Singleton<HeadWaiter>.main != null)
            {
                Singleton<HeadWaiter>.main.UnRegisterProductSource(this);
            }
            Ignore("LEVEL_RESET", ResetState);
        }

        /// <summary>
        /// The clone is parented to the slot's parent, not to the slot. That way it stays visible
        /// when TransferProductTo deactivates this slot's game object.
        /// </summary>
        private void InitConsumedAnimation()
        {
            consumedAnimationRenderer = animator.GetRenderTarget().Clone();
            consumedAnimationRenderer.SetParent(transform.parent);
            consumedAnimation = consumedAnimationRenderer.AddComponent<ConsumedProductAnimation>();
        }

        public AnimationRenderer GetAnimationRenderer()
        {
            return animator.GetRenderTarget();
        }

        public void ResetState()
        {
            isEmpty = true;
        }

        public void PlayConsumeAnimation(IProductTransferTarget target, ProductAnimation.OnAnimationCompletedDelegate onAnimationCompleted)
        {
            consumedAnimationRenderer.ShowAnimation(animator.fullAnimation);
            consumedAnimation.PlayConsumedAnimation(target.position, onAnimationCompleted, null);
        }

        #region IPausable

        public void Pause()
        {
            animator.Pause();
        }

        public void Resume()
        {
            animator.Resume();
        }

        #endregion

        #region IProductSource

        /// <summary>
        /// Returns a product once per tap and then clears the request; later calls return null
        /// until the slot is tapped again.
        /// </summary>
        public IProduct GetReadyProduct()
        {
            if (userWantRemoveProduct)
            {
                userWantRemoveProduct = false;
                return new OrderedProduct(utensil.product.uniqueId, false);
            }
            return null;
        }

        public void TransferProductTo(IProductTransferTarget target)
        {
            if (target != null)
            {
                // Hides the slot while its copy flies; the completion callback below shows it
                // again.
                this.gameObject.SetActive(false);

                target.OnProductTransferStarted(new OrderedProduct(utensil.product.uniqueId, false));
                PlayConsumeAnimation(target, () =>
                {
                    this.gameObject.SetActive(true);
                    target.OnProductTransferCompleted();
                    // The slot is marked empty only after the animation finishes and the target
                    // has been told the transfer completed.
                    isEmpty = true;
                });
            }
            else
            {
                // With no target, the product is discarded and the slot is simply emptied.
                isEmpty = true;
            }
        }

        public void CantConsumeProduct()
        {
        }

        #endregion

        #region ITouchDownInteractive

        public void HandleDown()
        {
            // An empty slot never raises a request, so a later GetReadyProduct returns null.
            userWantRemoveProduct = !isEmpty;
        }

        #endregion
    }
}
