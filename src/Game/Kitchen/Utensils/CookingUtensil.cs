/*
 * Runs one cooking spot as a state machine: the current state object answers every query and
 * replaces itself by assigning the utensil's state. A product accepted by the empty state starts a
 * transfer. The transfer target switches to a waiting state, then on completion either to a put
 * state that plays a before-cooking animation or straight to the raw state. The raw state's timer
 * leads to the cooked state, whose spoil timer leads to the spoiled state, and moving the product
 * out of either one returns to empty. Taps set a removal flag through HandleDown or
 * HandleDoubleTap, and GetReadyProduct consumes that flag once.
 */
using System.Linq;

namespace Game.Kitchen.Utensils
{
    using Audio;
    using Core;
    using Input;
    using Products;
    using Animations;
    using UnityEngine;
    using Upgrades.Data;

    /// <summary>
    /// The required 2D box collider is the fallback tap area when none is assigned in the
    /// Inspector.
    /// </summary>
    [RequireComponent(typeof(BoxCollider2D))]
    public abstract class CookingUtensil : ConsumerUtensil, IPausable, ITouchDownIteractive, ITochUpIteractive
    {
        [Tooltip("Specifies which products the utensil instance can convert from the raw state to a cooked.")]
        public CookingTransition[] transitions = new CookingTransition[0];

        /// <summary>
        /// Replaced by the state classes themselves, by the transfer target, and by
        /// SetSpoiledProduct.
        /// </summary>
        private CookingUtensilState state;
        /// <summary>
        /// Set by HandleDown, by HandleDoubleTap and by the spoiled state's ResetSpoiled.
        /// HandleSimpleTap reads it, and GetReadyProduct clears it.
        /// </summary>
        private bool userWantRemoveProduct;

        /// <summary>
        /// USed to check touch
        /// </summary>
        [Tooltip("USed to check touch")]
        [SerializeField] protected Collider2D tapArea;
        /// <summary>
        /// Set as given, not multiplied, by DecreaseNextCookingTimeBy; reset to 1 when a raw
        /// product finishes cooking.
        /// </summary>
        protected float cookingTimeFactor = 1f;

        private BeforeCookingAnimation beforeCookingAnimation;
        private CookingUtensilSound soundHelper;
        private UtensilClickAnimation notReadyAnimation;

        protected abstract float additionDuration { get; }

        /// <summary>
        /// Length of the spoil countdown and of the cooked and smoke animations in the cooked
        /// state.
        /// </summary>
        public virtual float spoiledTime { get; private set; }

        /// <summary>
        /// Reports 0 while empty, waiting or putting, the timer track's animation time while raw,
        /// and 1 once cooked or spoiled.
        /// </summary>
        public float cookingTimeMoment => state.cookingTimeMoment;
        public bool isNeatСooking { get; set; }

        /// <summary>
        /// A spoiled product counts as ready too, so the composite utensil prefers spoiled slots
        /// just as it prefers cooked ones.
        /// </summary>
        public bool HasReadyProduct => state is CookedCookingUtensilState || state is SpoiledCookingUtensilState;
        public bool IsClickable => state.clickable;
        public bool isSpoiled => state is SpoiledCookingUtensilState;

        protected override void Awake()
        {
            base.Awake();

            // Uses the collider assigned in the Inspector, and falls back to the required one on
            // this object; == also sees Unity's unassigned or destroyed reference as null.
            if (tapArea == null) tapArea = GetComponent<Collider2D>();
            // Used by several states for sounds, so this component is expected on the same object.
            soundHelper = GetComponent<CookingUtensilSound>();
            // The empty state's constructor also hides the timer of every transition.
            state = new EmptyCookingUtensilState(this);
            this.beforeCookingAnimation = GetComponentInChildren<BeforeCookingAnimation>();
            // Registered here and unregistered in OnDestroy, so pause and resume reach the current
            // state for the utensil's whole life.
            PauseHandler.RegisterPausable(this);
        }

        protected override void Start()
        {
            base.Start();
            // The raw state uses this bounce animation when a tap arrives before cooking ends.
            notReadyAnimation = new UtensilClickAnimation(transform);
        }

        protected override void OnDestroy()
        {
            PauseHandler.UnregisterPausable(this);
            base.OnDestroy();
        }

        public override void AplyGradeData(DUpgrade byId)
        {
            spoiledTime = byId.spoiledTime;
            base.AplyGradeData(byId);
        }

        protected override void ClearState()
        {
        }

        public void ActivateNeatCookingBooster()
        {
            isNeatСooking = true;
            state.ActivateNeatCookingBooster();
        }

        /// <summary>
        /// Jumps straight to the spoiled state. productRawId must match a transition's raw product,
        /// because the spoiled state's constructor uses that transition at once.
        /// </summary>
        public void SetSpoiledProduct(string productRawId)
        {
            var transition = transitions.FirstOrDefault(t => t.rawProduct.uniqueId == productRawId);
            state = new SpoiledCookingUtensilState(this, transition);
            Notify("TUTORIAL_PRODUCT_SPOILED");
        }

        /// <summary>
        /// Returns the state's product only if a tap asked for removal, and clears the flag first.
        /// A second call without a new tap gets null.
        /// </summary>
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
        /// Only raw, cooked and spoiled states are clickable. Raw bounces and refuses, cooked
        /// always agrees, and spoiled agrees only once a spoiled product exists.
        /// </summary>
        public void HandleDown()
        {
            userWantRemoveProduct = state.clickable && state.TryGetProduct();
        }

        /// <summary>
        /// Reports the result of the preceding HandleDown; the composite utensil resets its tap
        /// counters when this is true.
        /// </summary>
        public bool HandleSimpleTap()
        {
            return userWantRemoveProduct;
        }

        /// <summary>
        /// In the spoiled state, CanMoveToTrash creates the spoiled product and short-circuits past
        /// TryGetProduct. In the cooked state it returns false, so TryGetProduct's true is used
        /// instead.
        /// </summary>
        public void HandleDoubleTap()
        {
            userWantRemoveProduct = state.clickable && (state.CanMoveToTrash() || state.TryGetProduct());
        }

        public override void TransferProductTo(IProductTransferTarget target)
        {
            state.MoveProductTo(target);
        }

        /// <summary>
        /// Only the empty state accepts a product, and only an Ingredient with a matching
        /// transition; acceptance also sends a notification.
        /// </summary>
        public override bool CanTakeProduct(IProduct product)
        {
            if (state.CanCookProduct(product))
            {
                Notify("PUT_ON_COOKING_UTENSIL");
                return true;
            }
            return false;
        }

        public override IProductTransferTarget GetTransferTarget()
        {
            // Each call returns a fresh target that keeps its own matched transition.
            return new ProductTransferTarget(this);
        }

        public override void CantConsumeProduct()
        {
        }

        /// <summary>
        /// Pause and resume are delegated, so only states with running timers or animations react.
        /// </summary>
        public void OnPause()
        {
            state.Pause();
        }

        public void OnResume()
        {
            state.Resume();
        }

        public Vector3 GetPosition()
        {
            return state.GetPosition();
        }

        public void DecreaseNextCookingTimeBy(float factor)
        {
            cookingTimeFactor = factor;
        }

        /// <summary>
        /// For a cooked product this restarts the spoil countdown; for a spoiled product it
        /// prepares the spoiled product and flags it for removal.
        /// </summary>
        public void ResetSpoiledState()
        {
            state.ResetSpoiled();
        }

        /// <summary>
        /// Drives the utensil through a transfer. Start switches to the waiting state so nothing
        /// else can be accepted, and completion chooses the next state.
        /// </summary>
        private class ProductTransferTarget : IProductTransferTarget
        {
            private CookingUtensil utensil;
            private IProduct rawProduct;
            private CookingTransition productTransition;

            public ProductTransferTarget(CookingUtensil utensil)
            {
                this.utensil = utensil;
            }

            /// <summary>
            /// Until a transfer starts there is no transition, so the target falls back to the
            /// utensil's own position.
            /// </summary>
            public Vector3 position
            {
                get
                {
                    if (productTransition == null) return utensil.transform.position;
                    return productTransition.animation.transform.position;
                }
            }

            public Vector3 scale => utensil.transform.localScale;

            public void OnProductTransferStarted(IProduct product)
            {
                utensil.state = new WaitCookingUtensilState(utensil);
                rawProduct = product;
                // Null when the product has no matching transition, and completion then goes back
                // to the empty state.
                productTransition = utensil.transitions.FirstOrDefault(t => t.rawProduct.uniqueId == rawProduct.uniqueId);
            }

            public void OnProductTransferCompleted()
            {
                // Stops if the utensil was destroyed mid-transfer; Unity's == treats a destroyed
                // object as null.
                if (utensil == null) return;

                if (productTransition != null)
                {
                    // With a before-cooking animation, the put state plays it and later moves to
                    // raw itself and sends START_COOKING. Without one, raw starts here and the
                    // notification is sent here.
                    if (utensil.beforeCookingAnimation != null)
                        utensil.state = new PutProductCookingUtensilState(utensil, productTransition);
                    else
                    {
                        utensil.state = new RawCookingUtensilState(utensil, productTransition);
                        utensil.Notify("START_COOKING");
                    }
                }
                else
                {
                    utensil.state = new EmptyCookingUtensilState(utensil);
                }
            }
        }

        /// <summary>
        /// Each state answers for the utensil's current phase; the states below differ mainly in
        /// which calls they ignore.
        /// </summary>
        private abstract class CookingUtensilState
        {
            public abstract bool clickable { get; }

            public abstract float cookingTimeMoment { get; }

            public abstract IProduct GetProduct();

            public abstract bool TryGetProduct();

            public abstract bool CanCookProduct(IProduct product);

            public abstract void MoveProductTo(IProductTransferTarget target);

            public abstract bool CanMoveToTrash();

            public abstract void Pause();

            public abstract void Resume();

            public abstract void ActivateNeatCookingBooster();

            public abstract void ResetSpoiled();

            public abstract Vector3 GetPosition();
        }

        /// <summary>
        /// Holds the utensil while a product is on its way in; it refuses all actions but starts
        /// the cooking sound when it is created.
        /// </summary>
        private class WaitCookingUtensilState : CookingUtensilState
        {
            private CookingUtensil utensil;

            public WaitCookingUtensilState(CookingUtensil cookingUtensil)
            {
                this.utensil = cookingUtensil;
                utensil.soundHelper.StartCoockingSound();
            }

            public override bool clickable => false;

            public override float cookingTimeMoment => 0;

            public override void MoveProductTo(IProductTransferTarget target)
            {
            }

            public override bool CanCookProduct(IProduct product)
            {
                return false;
            }

            public override IProduct GetProduct()
            {
                return null;
            }

            public override bool TryGetProduct()
            {
                return false;
            }

            public override bool CanMoveToTrash()
            {
                return false;
            }

            public override void Pause()
            {
            }

            public override void Resume()
            {
            }

            public override void ActivateNeatCookingBooster()
            {
            }

            public override Vector3 GetPosition()
            {
                return utensil.transform.position;
            }

            public override void ResetSpoiled()
            {
            }
        }

        /// <summary>
        /// Plays the before-cooking animation for the put product. It is not clickable, so taps are
        /// ignored until cooking starts.
        /// </summary>
        private class PutProductCookingUtensilState : CookingUtensilState
        {
            private CookingUtensil cookingUtensil;
            private CookingTransition activeTransition;

            public PutProductCookingUtensilState(CookingUtensil cookingUtensil, CookingTransition activeTransition)
            {
                this.cookingUtensil = cookingUtensil;
                this.activeTransition = activeTransition;

                cookingUtensil.soundHelper.PlayPutProduct();
                PlayBeforeCookingAnimation();
            }

            /// <summary>
            /// This state replaces itself when the animation finishes. The handler unsubscribes
            /// itself when it runs, so each put has one subscriber on the animation.
            /// </summary>
            private void PlayBeforeCookingAnimation()
            {
                cookingUtensil.beforeCookingAnimation.OnFinished += OnAnimationFinished;
                cookingUtensil.beforeCookingAnimation.PlayBeforeCooking(activeTransition.rawProduct);
            }

            private void OnAnimationFinished()
            {
                cookingUtensil.beforeCookingAnimation.OnFinished -= OnAnimationFinished;
                cookingUtensil.state = new RawCookingUtensilState(cookingUtensil, activeTransition);
                cookingUtensil.Notify("START_COOKING");
            }

            public override bool clickable => false;

            public override float cookingTimeMoment => 0;

            public override void ActivateNeatCookingBooster()
            {
            }

            public override bool CanCookProduct(IProduct product)
            {
                return false;
            }

            public override bool CanMoveToTrash()
            {
                return false;
            }

            public override IProduct GetProduct()
            {
                return null;
            }

            public override bool TryGetProduct()
            {
                return false;
            }

            public override void MoveProductTo(IProductTransferTarget target)
            {
            }

            /// <summary>
            /// Only the before-cooking animation runs in this state, so it is the only thing paused
            /// or resumed.
            /// </summary>
            public override void Pause()
            {
                cookingUtensil.beforeCookingAnimation.Pause();
            }

            public override void Resume()
            {
                cookingUtensil.beforeCookingAnimation.Resume();
            }

            public override Vector3 GetPosition()
            {
                return activeTransition.animation.transform.position;
            }

            public override void ResetSpoiled()
            {
            }
        }

        /// <summary>
        /// Cooking in progress. The timer's completion callback moves the utensil to the cooked
        /// state.
        /// </summary>
        private class RawCookingUtensilState : CookingUtensilState
        {
            private CookingUtensil utensil;
            private CookingTransition activeTransition;
            private Spine.TrackEntry currentAnimationTrack;

            public override bool clickable => true;

            /// <summary>
            /// Reads the live timer track, so the value grows while cooking runs.
            /// </summary>
            public override float cookingTimeMoment => currentAnimationTrack.AnimationTime;

            public RawCookingUtensilState(CookingUtensil utensil, CookingTransition activeTransition)
            {
                this.utensil = utensil;
                this.activeTransition = activeTransition;

                // The timer runs for the utensil's cookingTime and calls MoveToCookingState when
                // it finishes; the timer object is shown after playback starts.
                currentAnimationTrack = activeTransition.timer.PlayCooking(utensil.cookingTime, MoveToCookingState);
                activeTransition.timer.gameObject.SetActive(true);
                if (activeTransition.smokeAnimation != null)
                {
                    activeTransition.smokeAnimation.Play();
                }

                // The raw animation gets the cooking time plus the subclass's additionDuration.
                activeTransition.animation.PlayRawAnimation(utensil.cookingTime, utensil.additionDuration);
            }

            private void MoveToCookingState()
            {
                utensil.state = new CookedCookingUtensilState(utensil, activeTransition);
                // Returns the factor to 1 once a product finishes cooking.
                utensil.DecreaseNextCookingTimeBy(1);
            }

            public override IProduct GetProduct()
            {
                return null;
            }

            /// <summary>
            /// A tap during cooking gives bouncing feedback and never hands out the product.
            /// </summary>
            public override bool TryGetProduct()
            {
                utensil.notReadyAnimation.PlayBouncing();
                return false;
            }

            public override void MoveProductTo(IProductTransferTarget target)
            {
            }

            public override bool CanCookProduct(IProduct product)
            {
                return false;
            }

            public override bool CanMoveToTrash()
            {
                return false;
            }

            public override void Pause()
            {
                activeTransition.timer.Pause();
                if (activeTransition.smokeAnimation != null)
                {
                    activeTransition.smokeAnimation.Pause();
                }

                activeTransition.animation.Pause();
            }

            public override void Resume()
            {
                activeTransition.timer.Resume();
                if (activeTransition.smokeAnimation != null)
                {
                    activeTransition.smokeAnimation.Resume();
                }

                activeTransition.animation.Resume();
            }

            public override void ActivateNeatCookingBooster()
            {
            }

            public override Vector3 GetPosition()
            {
                return activeTransition.animation.transform.position;
            }

            public override void ResetSpoiled()
            {
            }
        }

        /// <summary>
        /// The product is done. Unless neat cooking is on, a spoil timer moves it to the spoiled
        /// state.
        /// </summary>
        private class CookedCookingUtensilState : CookingUtensilState
        {
            private CookingUtensil utensil;
            private CookingTransition activeTransition;
            private IProduct readyProduct;

            public override bool clickable => true;

            public CookedCookingUtensilState(CookingUtensil utensil, CookingTransition activeTransition)
            {
                this.utensil = utensil;
                this.activeTransition = activeTransition;

                // The appearance and spoil timer are set up before the product is created, then
                // the sound plays and STOP_COOKING is sent.
                SyncUtensilAppearance();
                PrepareProductForDelivery();

                utensil.soundHelper.FinishCoocking();
                utensil.Notify("STOP_COOKING");
            }

            /// <summary>
            /// With neat cooking the timer is hidden and no spoil countdown starts. Otherwise the
            /// timer, cooked animation and smoke all run for spoiledTime, and the timer calls
            /// MoveToSpoiledState when it ends.
            /// </summary>
            private void SyncUtensilAppearance()
            {
                if (utensil.isNeatСooking)
                {
                    activeTransition.timer.gameObject.SetActive(false);
                }
                else
                {
                    activeTransition.timer.PlaySpoiled(utensil.spoiledTime, MoveToSpoiledState);
                    activeTransition.animation.PlayCookedAnimation(utensil.spoiledTime);
                    if (activeTransition.smokeAnimation != null)
                    {
                        activeTransition.smokeAnimation.PlaySpoiledSmokeAnimation(utensil.spoiledTime);
                    }
                }
            }

            private void PrepareProductForDelivery()
            {
                // The cooked product carries the raw product's uniqueId.
                readyProduct = new CookedProduct(activeTransition.rawProduct.uniqueId);
            }

            private void MoveToSpoiledState()
            {
                utensil.state = new SpoiledCookingUtensilState(utensil, activeTransition);
                utensil.Notify("TUTORIAL_PRODUCT_SPOILED");
            }

            private void ResetUtensilAppearance()
            {
                activeTransition.timer.gameObject.SetActive(false);
                activeTransition.animation.Hide();
            }

            public override float cookingTimeMoment => 1;

            public override IProduct GetProduct() => readyProduct;

            public override bool TryGetProduct() => true;

            public override bool CanCookProduct(IProduct product)
            {
                return false;
            }

            /// <summary>
            /// Runs both target callbacks back to back before clearing the visuals, then returns to
            /// the empty state.
            /// </summary>
            public override void MoveProductTo(IProductTransferTarget target)
            {
                target.OnProductTransferStarted(readyProduct);
                target.OnProductTransferCompleted();
                ResetUtensilAppearance();
                if (activeTransition.smokeAnimation != null)
                {
                    activeTransition.smokeAnimation.Stop();
                }
                if (activeTransition.animation != null)
                {
                    activeTransition.animation.Reset();
                }
                utensil.state = new EmptyCookingUtensilState(utensil);
            }

            public override bool CanMoveToTrash()
            {
                return false;
            }

            public override void Pause()
            {
                activeTransition.timer.Pause();
                if (activeTransition.smokeAnimation != null)
                {
                    activeTransition.smokeAnimation.Pause();
                }
                activeTransition.animation.Pause();
            }

            public override void Resume()
            {
                activeTransition.timer.Resume();
                if (activeTransition.smokeAnimation != null)
                {
                    activeTransition.smokeAnimation.Resume();
                }
                activeTransition.animation.Resume();
            }

            /// <summary>
            /// Applies the booster to an already cooked product by hiding the timer and stopping
            /// the animation.
            /// </summary>
            public override void ActivateNeatCookingBooster()
            {
                activeTransition.timer.gameObject.SetActive(false);
                activeTransition.animation.Stop();
            }

            public override Vector3 GetPosition()
            {
                return activeTransition.animation.transform.position;
            }

            /// <summary>
            /// Stops the smoke, resets the animation, then reruns the appearance setup, which
            /// starts the spoil countdown over at the full spoiledTime unless neat cooking is on.
            /// </summary>
            public override void ResetSpoiled()
            {
                if (activeTransition.smokeAnimation != null)
                {
                    activeTransition.smokeAnimation.Stop();
                }
                activeTransition.animation.Reset();
                SyncUtensilAppearance();
            }
        }

        /// <summary>
        /// The spoiled product is created only by CanMoveToTrash or ResetSpoiled. A plain tap
        /// therefore cannot remove it, while a double tap can.
        /// </summary>
        private class SpoiledCookingUtensilState : CookingUtensilState
        {
            private CookingUtensil utensil;
            private CookingTransition activeTransition;
            private SpoiledProduct spoiledProduct;

            public override bool clickable => true;

            public override float cookingTimeMoment => 1;

            public SpoiledCookingUtensilState(CookingUtensil utensil, CookingTransition activeTransition)
            {
                this.utensil = utensil;
                this.activeTransition = activeTransition;

                activeTransition.animation.PlaySpoiledAnimation();
                utensil.soundHelper.SpoiledProduct();
                utensil.Notify("PRODUCT_SPOILED");
                activeTransition.timer.gameObject.SetActive(false);
                if (activeTransition.smokeAnimation != null)
                {
                    activeTransition.smokeAnimation.TurnToSpoiled();
                }
            }
            public override IProduct GetProduct() => spoiledProduct;

            public override bool TryGetProduct() => spoiledProduct != null;

            public override bool CanCookProduct(IProduct product)
            {
                return false;
            }

            public override void MoveProductTo(IProductTransferTarget target)
            {
                // Passes the spoiled product, or null if none was created yet.
                target.OnProductTransferStarted(GetProduct());
                target.OnProductTransferCompleted();
                activeTransition.animation.Hide();
                if (activeTransition.smokeAnimation != null)
                {
                    activeTransition.smokeAnimation.Stop();
                }
                if (activeTransition.animation != null)
                {
                    activeTransition.animation.Reset();
                }
                utensil.state = new EmptyCookingUtensilState(utensil);
            }

            public override bool CanMoveToTrash()
            {
                // Creates the product that GetReadyProduct will hand out; a double tap reaches
                // this through HandleDoubleTap.
                spoiledProduct = new SpoiledProduct();
                return true;
            }

            public override void Pause()
            {
            }

            public override void Resume()
            {
            }

            public override void ActivateNeatCookingBooster()
            {
            }

            public override Vector3 GetPosition()
            {
                return activeTransition.animation.transform.position;
            }

            public override void ResetSpoiled()
            {
                spoiledProduct = new SpoiledProduct();
                // Sets the utensil's removal flag directly, so the next GetReadyProduct returns
                // the spoiled product without a tap.
                utensil.userWantRemoveProduct = true;
            }
        }

        /// <summary>
        /// Idle state. Its constructor hides every transition's timer, which also clears leftovers
        /// from the previous product.
        /// </summary>
        private class EmptyCookingUtensilState : CookingUtensilState
        {
            private CookingUtensil utensil;

            public override bool clickable => false;

            public override float cookingTimeMoment => 0;

            public EmptyCookingUtensilState(CookingUtensil utensil)
            {
                this.utensil = utensil;

                foreach (var t in utensil.transitions)
                {
                    t.timer.gameObject.SetActive(false);
                }
            }

            public override IProduct GetProduct() => null;

            public override bool TryGetProduct() => false;

            public override void MoveProductTo(IProductTransferTarget target)
            {
            }

            /// <summary>
            /// Only Ingredient instances qualify, and only when some transition's raw product has
            /// the same uniqueId.
            /// </summary>
            public override bool CanCookProduct(IProduct product)
            {
                CookingTransition transition = null;
                if (product is Ingredient)
                {
                    transition = utensil.transitions.FirstOrDefault(t => t.rawProduct.uniqueId == product.uniqueId);
                }
                return transition != null;
            }

            public override bool CanMoveToTrash()
            {
                return false;
            }

            public override void Pause()
            {
            }

            public override void Resume()
            {
            }

            public override void ActivateNeatCookingBooster()
            {
            }

            public override Vector3 GetPosition()
            {
                return utensil.transform.position;
            }

            public override void ResetSpoiled()
            {
            }
        }
    }
}
