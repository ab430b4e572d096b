/*
 * A serving tray that builds a complex product by taking ingredients one at a time. A nested state
 * object drives its behaviour: Empty, Wait while a transfer is in flight, or Full. Transfer
 * targets handed out by each state switch the tray to Wait when a transfer starts and to Full when
 * it completes. A single tap raises a one-shot request to hand over the product. A double tap on a
 * full tray marks the product as spoiled, so the next handover yields a SpoiledProduct and skips
 * the animation. Two consumed-product animation objects let a second handover start while the
 * first is still flying.
 */
using UnityEngine;
using Game.Kitchen.Core;
using Game.Kitchen.Products;
using Game.Kitchen.Utensils.Animations;
using Spine.Unity;
using System.Linq;
using Game.Kitchen.Input;
using Game.Levels;
using Game.Audio;
using static Game.Kitchen.Input.ActivityHandler;
using Spine;
using AnimationState = Spine.AnimationState;
using Event = Spine.Event;

namespace Game.Kitchen.Utensils
{
    [RequireComponent(typeof(BoxCollider2D), typeof(TraySoundEffect), typeof(SkeletonAnimation))]
    public class Tray : ConsumerUtensil, ITochUpIteractive, IAnalyticable
    {
        /// <summary>
        /// Each entry maps a starting ingredient to the complex product it becomes; lookups take
        /// the first entry that matches.
        /// </summary>
        [Tooltip("The list of possible products which can be put on an empty tray.")]
        public ProductTransition[] posssibleProductBases;
        [Tooltip("Specifies the animation name which is used to render an empty state.")]
        public string emptyAnimation;

        private TrayState state;
        private SkeletonAnimation animator;
        /// <summary>
        /// One-shot request set by taps and cleared by the next GetReadyProduct call.
        /// </summary>
        private bool userWantRemoveProduct;
        private ConsumedProductAnimation consumedAnimation;
        /// <summary>
        /// Second animation object, used when the first is still busy.
        /// </summary>
        private ConsumedProductAnimation seccondAnimation;
        private UtensilClickAnimation trayAnimation;

        public ILevelAnalyticsBehavior levelAnalyticsBehavior;

        private TraySoundEffect soundEffect;
        private ITapUtensil tapHandler;

        /// <summary>
        /// A tray in the Wait state counts as not empty.
        /// </summary>
        public bool isEmpty => state is EmptyTrayState;
        public bool disableClicks { get; set; }

        protected override void Awake()
        {
            base.Awake();

            ListenTo("LEVEL_STOP", onStopLevel);

            // animator must be cached before the state is created, because EmptyTrayState's
            // constructor calls DisableRender, which uses it.
            animator = GetComponent<SkeletonAnimation>();
            soundEffect = GetComponent<TraySoundEffect>();
            state = new EmptyTrayState(this);
        }



        protected override void OnDestroy()
        {
            base.OnDestroy();

            Ignore("LEVEL_STOP", onStopLevel);
        }

        private void onStopLevel()
        {
            // Both animations are created in Start, so this handler assumes Start has already run.
            consumedAnimation.StopTweenAnimation();
            seccondAnimation.StopTweenAnimation();
        }

        protected override void Start()
        {
            base.Start();

            Game.Kitchen.Input.ActivityHandler.RegisterClickable(this, gameObject);
       
            tapHandler = gameObject.GetComponent<ITapUtensil>();
       
            animator.state.SetAnimation(0, emptyAnimation, true);
            trayAnimation = new Game.Kitchen.Utensils.Animations.UtensilClickAnimation(transform);
       
            InitConsumedAnimation();
        }

        private void InitConsumedAnimation()
        {
            // Creates two extra skeleton objects with the tray's own skeleton data and parents
            // them to the tray; they render the flying product.
            SkeletonAnimation consumedRenderer =
                SkeletonAnimation.NewSkeletonAnimationGameObject(animator.skeletonDataAsset);
            consumedRenderer.transform.SetParent(transform);
            this.consumedAnimation = consumedRenderer.gameObject.AddComponent<ConsumedProductAnimation>();
            consumedRenderer = SkeletonAnimation.NewSkeletonAnimationGameObject(animator.skeletonDataAsset);
            consumedRenderer.transform.SetParent(transform);
            this.seccondAnimation = consumedRenderer.gameObject.AddComponent<ConsumedProductAnimation>();
        }

        public void SetLevelAnalyticsBehaviour(ILevelAnalyticsBehavior levelAnalyticsBehavior)
        {
            this.levelAnalyticsBehavior = levelAnalyticsBehavior;
        }

        /// <summary>
        /// Runs on LEVEL_RESET and drops any product with no animation.
        /// </summary>
        protected override void ClearState()
        {
            state = new EmptyTrayState(this);
        }

        public override IProduct GetReadyProduct()
        {
            if (userWantRemoveProduct)
            {
                userWantRemoveProduct = false;
                return state.GetProduct();
            }
            return null;
        }

        /// <summary>
        /// Always reports the tap as handled. When clicks are disabled the request is cleared
        /// instead of raised.
        /// </summary>
        public bool HandleSimpleTap()
        {
            userWantRemoveProduct = !disableClicks;

            return true;
        }

        public void HandleDoubleTap()
        {
            // Because && short-circuits, CanMoveToTrash runs only while clicks are enabled. On a
            // full tray that call also marks the product as spoiled.
            userWantRemoveProduct = !disableClicks && state.CanMoveToTrash();
        }

        public override void TransferProductTo(IProductTransferTarget target)
        {
            state.MoveProductTo(target);
        }

        public override bool CanTakeProduct(IProduct product)
        {
            return state.CanAddProduct(product);
        }

        private void UpdateView(ComplexProduct newProduct)
        {
            // Shows the new product's animation and bounces the tray; this runs on every entry
            // into the Full state.
            animator.AnimationName = newProduct.animationName;
            trayAnimation.PlayBouncing();
        }

        private void DisableRender()
        {
            animator.AnimationName = emptyAnimation;
        }

        public override IProductTransferTarget GetTransferTarget()
        {
            return state.GetTransferTarget();
        }

        public override void CantConsumeProduct()
        {
            // levelAnalyticsBehavior and tapHandler are used without null checks and must be set
            // by this point.
            levelAnalyticsBehavior.AddTrayUsefulTouches();
            trayAnimation.PlayScale();
            tapHandler.DoFirtsTouch();
        }

        public AnimationRenderer GetAnimationRenderer()
        {
            return new SpineAnimationRenderer(animator);
        }

        /// <summary>
        /// Changes the state directly, without any transfer target or animation.
        /// </summary>
        public void ForceAddIngredient(Ingredient ingredient)
        {
            state.ForceAddIngredient(ingredient);
        }

        /// <summary>
        /// State with nothing on the tray. It accepts only configured base ingredients and hands
        /// out nothing.
        /// </summary>
        private class EmptyTrayState : TrayState
        {
            private Tray tray;

            public EmptyTrayState(Tray tray)
            {
                this.tray = tray;
                tray.DisableRender();
            }

            public override IProduct GetProduct()
            {
                return null;
            }

            public override bool CanMoveToTrash()
            {
                return false;
            }

            public override void MoveProductTo(IProductTransferTarget target)
            {
                // do nothing
            }

            public override bool CanAddProduct(IProduct product)
            {
                // Matches by uniqueId. If the entry requires a cooked ingredient, only a
                // CookedProduct passes; a raw ingredient with the same id is refused.
                ProductTransition transition = tray.posssibleProductBases.FirstOrDefault(p => p.ingredient.uniqueId == product.uniqueId);
                if (transition == null)
                {
                    return false;
                }
                if (transition.useCookedIngredient)
                {
                    if (!(product is CookedProduct))
                    {
                        return false;
                    }
                }
                return true;
            }

            public override IProductTransferTarget GetTransferTarget()
            {
                return new ProductTransferTarget(tray);
            }

            public override void ForceAddIngredient(Ingredient ingredient)
            {
                // Compares ingredients with == rather than by uniqueId, unlike CanAddProduct. An
                // ingredient with no entry is ignored.
                var transition = tray.posssibleProductBases
                    .FirstOrDefault(t => t.ingredient == ingredient);

                if (transition == null)
                    return;

                tray.state = new FullTrayState(tray, transition.resultProduct);
            }

            private class ProductTransferTarget : IProductTransferTarget
            {
                private Tray tray;
                private ComplexProduct transferredProduct;

                public ProductTransferTarget(Tray tray)
                {
                    this.tray = tray;
                }

                public Vector3 position { get { return tray.transform.position; } }

                public Vector3 scale { get { return tray.transform.localScale; } }

                public void OnProductTransferStarted(IProduct product)
                {
                    // Assumes the product has a matching entry; if none matches, transition is
                    // null and the next line throws.
                    var transition = tray.posssibleProductBases.FirstOrDefault(t => t.ingredient.uniqueId == product.uniqueId);
                    this.transferredProduct = transition.resultProduct;
                    // Switches to Wait as the transfer starts; the result product becomes the
                    // tray's product only on completion.
                    tray.state = new WaitTrayState();
                }

                public void OnProductTransferCompleted()
                {
                    tray.state = new FullTrayState(tray, transferredProduct);
                }
            }
        }

        /// <summary>
        /// State holding a complex product. Each construction updates the view, plays the product
        /// sound and sends TRAY_IS_FULL, so every added ingredient raises the message again.
        /// </summary>
        private class FullTrayState : TrayState
        {
            private Tray tray;
            private ComplexProduct product;
            /// <summary>
            /// Set by CanMoveToTrash. A new FullTrayState starts with it unset, so adding an
            /// ingredient clears the spoiled mark.
            /// </summary>
            private bool markedAsSpoiled;

            public FullTrayState(Tray tray, ComplexProduct product)
            {
                this.tray = tray;
                this.product = product;

                tray.UpdateView(product);
                tray.soundEffect.PlayProductSound(product);

                tray.Notify("TRAY_IS_FULL");
            }

            public override IProduct GetProduct()
            {
                // A product marked through a double tap is handed over as spoiled and never as the
                // ordered product.
                if (markedAsSpoiled)
                {
                    return new SpoiledProduct();
                }
                // Reports the tray's product by its uniqueId, passing true as the second argument.
                return new OrderedProduct(product.uniqueId, true);
            }

            public override bool CanMoveToTrash()
            {
                markedAsSpoiled = true;
                return true;
            }

            public override bool CanDrag => true;

            /// <summary>
            /// The tray becomes empty straight away rather than after the animation, because
            /// PlayConsumeAnimation reads only this state's fields.
            /// </summary>
            public override void MoveProductTo(IProductTransferTarget target)
            {
                target.OnProductTransferStarted(product);
                PlayConsumeAnimation(target.position, target.OnProductTransferCompleted);
                tray.state = new EmptyTrayState(tray);
            }

            public override bool CanAddProduct(IProduct ingredient)
            {
                // The tray's product reports whether it accepts the ingredient; a null result
                // means it refuses.
                return product.TakeProduct(ingredient) != null;
            }

            public override IProductTransferTarget GetTransferTarget()
            {
                return new ProductTransferTarget(tray, product);
            }

            public void PlayConsumeAnimation(Vector3 targetPosition, ProductAnimation.OnAnimationCompletedDelegate onAnimationCompleted)
            {
                // Spoiled products skip the flight and complete the transfer at once.
                if (markedAsSpoiled)
                {
                    if (onAnimationCompleted != null)
                    {
                        onAnimationCompleted();
                    }
                    return;
                }

                // Uses the first animation unless it is busy; the second animation is not checked
                // before use.
                ConsumedProductAnimation anim = tray.consumedAnimation.isBusy ? tray.seccondAnimation : tray.consumedAnimation;
                anim.PlayConsumedAnimation(targetPosition, onAnimationCompleted, product.animationName);
            }

            public override void ForceAddIngredient(Ingredient ingredient)
            {
                // The product returned by TakeProduct becomes the new tray product in a fresh Full
                // state.
                tray.state = new FullTrayState(tray, product.TakeProduct(ingredient));
            }

            private class ProductTransferTarget : IProductTransferTarget
            {
                private Tray tray;
                private IProduct transferredIngredient;
                /// <summary>
                /// The product held at the moment the target was created; the incoming ingredient
                /// is added to this product on completion.
                /// </summary>
                private ComplexProduct currentTrayProduct;

                public ProductTransferTarget(Tray tray, ComplexProduct currentTrayProduct)
                {
                    this.tray = tray;
                    this.currentTrayProduct = currentTrayProduct;
                }

                public Vector3 position { get { return tray.transform.position; } }

                public Vector3 scale { get { return tray.transform.localScale; } }

                /// <summary>
                /// Stores the ingredient and waits until it arrives before combining it.
                /// </summary>
                public void OnProductTransferStarted(IProduct product)
                {
                    this.transferredIngredient = product;
                    tray.state = new WaitTrayState();
                }

                public void OnProductTransferCompleted()
                {
                    tray.state = new FullTrayState(tray, currentTrayProduct.TakeProduct(transferredIngredient));
                }
            }
        }

        /// <summary>
        /// Placeholder state while an ingredient is flying to the tray. It gives no product and no
        /// transfer target, and it ignores forced additions.
        /// </summary>
        private class WaitTrayState : TrayState
        {
            public override IProduct GetProduct()
            {
                return null;
            }

            public override bool CanMoveToTrash()
            {
                return false;
            }

            public override void MoveProductTo(IProductTransferTarget target)
            {
                // do nothing
            }

            public override bool CanAddProduct(IProduct product)
            {
                // Reports that it will accept any product, while GetTransferTarget returns null in
                // this state.
                return true;
            }

            public override IProductTransferTarget GetTransferTarget()
            {
                return null;
            }

            public override void ForceAddIngredient(Ingredient ingredient)
            {

            }
        }

        /// <summary>
        /// Interface that each tray state implements; Tray forwards its public operations to the
        /// current state.
        /// </summary>
        private abstract class TrayState
        {
            public abstract IProduct GetProduct();

            public abstract bool CanAddProduct(IProduct product);

            public abstract void MoveProductTo(IProductTransferTarget target);

            public abstract bool CanMoveToTrash();

            /// <summary>
            /// Only the Full state overrides this to true.
            /// </summary>
            public virtual bool CanDrag
            {
                get
                {
                    return false;
                }
            }
            public abstract IProductTransferTarget GetTransferTarget();

            public abstract void ForceAddIngredient(Ingredient ingredient);
        }


    }
}
