/*
 * Runs one slot of an automatic utensil through two states chosen by isEmpty. While isEmpty is
 * true, a cooking state drives the slot animator and timer for the parent utensil's cookingTime.
 * When the timer ends, it sets isEmpty to false, which enters a wait state that shows the full
 * animation. A tap in the wait state marks the product as requested, GetReadyProduct hands it out
 * once, and TransferProductTo restarts cooking while a cloned renderer plays the consume animation
 * toward the target. The slot registers itself with HeadWaiter as a product source, and pause and
 * resume calls are forwarded to the current state object.
 */
using Core;
using Game.Audio;
using Game.Kitchen.Core;
using Game.Kitchen.Products;
using Game.Kitchen.Utensils.Animations;
using Game.Kitchen.Utensils.Animators;
using UnityEngine;

namespace Game.Kitchen.Utensils {
        /// <summary>
        /// AutoUtensilSlotSoundEffect is required so that GetComponent in Awake always finds the
        /// sound effect used when cooking finishes.
        /// </summary>
        [RequireComponent(typeof(AutoUtensilSlotSoundEffect))]
        public class AutoUtensilSlot : BaseGameEntity, IPausable, IProductSource {
                [Tooltip("Timer animator for cooking state.")]
                [SerializeField]
                private CookingTimer timer;

                private AutoUtensil utensil;

                /// <summary>
                /// GetReadyProduct and TransferProductTo read product.uniqueId, so this must be set
                /// before either is reached.
                /// </summary>
                public AutoCookingProduct product { get; set; }

                public bool isPaused { get; private set; }

                public bool isEmpty {
                        get { return empty; }
                        // Every assignment builds a new state object, even when the value is
                        // unchanged. Setting true on a slot that is already cooking restarts its
                        // animation and timer from zero.
                        set {
                                empty = value;
                                if (empty) {
                                        currentState = new CookingAutoUtensilSlotState(this);
                                } else {
                                        currentState = new WaitAutoUtensilSlotState(this);
                                }
                        }
                }

                public string productAnimationName {
                        get { return animator.fullAnimation; }
                }

                private AutoUtensilSlotState currentState;
                private AutoUtensilSlotAnimator animator;
                private Renderer slotRenderer;

                private bool empty;

                private ConsumedProductAnimation consumedAnimation;
                private AnimationRenderer consumedAnimationRenderer;
                private AutoUtensilSlotSoundEffect soundEffect;

                /// <summary>
                /// Set by a tap and cleared by GetReadyProduct, so a request is honoured at most
                /// once.
                /// </summary>
                private bool userWantRemoveProduct;

                private void Awake() {
                        animator = GetComponent<AutoUtensilSlotAnimator>();
                        slotRenderer = GetComponent<Renderer>();
                        utensil = GetComponentInParent<AutoUtensil>();
                        soundEffect = GetComponent<AutoUtensilSlotSoundEffect>();
                        Singleton<HeadWaiter>.main.RegisterProductSource(this);

                        // A level reset puts the slot back into the cooking state through
                        // ResetState.
                        ListenTo("LEVEL_RESET", ResetState);
                }

                private void Start() {
                        // Cooking starts here rather than in Awake, so the animator and utensil
                        // references that the cooking state reads are already resolved.
                        isEmpty = true;
                        PauseHandler.RegisterPausable(this);
                        InitConsumedAnimation();
                }

                private void OnDestroy() {
                        // The singleton may already be gone during shutdown, so unregistering is
                        // guarded.
                        if (Singleton<HeadWaiter>.main != null) {
                                Singleton<HeadWaiter>.main.UnRegisterProductSource(this);
                        }

                        Ignore("LEVEL_RESET", ResetState);
                        PauseHandler.UnregisterPausable(this);
                }

                private void OnEnable() {
                        Singleton<HeadWaiter>.main.RegisterProductSource(this);
                }

                private void OnDisable() {
                        if (Singleton<HeadWaiter>.main != null) {
                                Singleton<HeadWaiter>.main.UnRegisterProductSource(this);
                        }
                }

                private void InitConsumedAnimation() {
                        // The consume animation plays on a clone of the render target. The slot's
                        // own renderer is then free to switch to the cooking animation right away.
                        consumedAnimationRenderer = animator.GetRenderTarget().Clone();
                        consumedAnimationRenderer.SetParent(transform);
                        consumedAnimation = consumedAnimationRenderer.AddComponent<ConsumedProductAnimation>();
                }

                public AnimationRenderer GetAnimationRenderer() {
                        return animator.GetRenderTarget();
                }

                public void ResetState() {
                        isEmpty = true;
                }

                public void SetFullStateAnimation(string name) {
                        animator.fullAnimation = name;
                }

                public void SetCookingStateAnimation(string name) {
                        animator.cookingAnimation = name;
                }

                public void SetSkinPrefix(string prefix) {
                        // This can be called before Awake has run, so the animator is fetched on
                        // demand.
                        if (animator == null) {
                                animator = GetComponent<AutoUtensilSlotAnimator>();
                        }

                        animator.SetSkinPrefix(prefix);
                }

                public void PlayConsumeAnimation(IProductTransferTarget target, ProductAnimation.OnAnimationCompletedDelegate onAnimationCompleted) {
                        // The clone shows fullAnimation, the product's finished look, even though
                        // the slot has already gone back to cooking.
                        consumedAnimationRenderer.ShowAnimation(animator.fullAnimation);
                        consumedAnimation.PlayConsumedAnimation(target.position, onAnimationCompleted);
                }

                public void OnPause() {
                        // isPaused is set after the state is paused. A cooking state created later
                        // checks this flag and starts out paused.
                        currentState.Pause();
                        isPaused = true;
                }

                public void OnResume() {
                        currentState.Resume();
                        isPaused = false;
                }

                public void HandleDoubleTap() {
                        HandleSimpleTap();
                }

                public bool HandleSimpleTap() {
                        // This is true only in the wait state. A tap while cooking clears any
                        // earlier request.
                        userWantRemoveProduct = !isEmpty;
                        return userWantRemoveProduct;
                }

                public IProduct GetReadyProduct() {
                        if (userWantRemoveProduct) {
                                userWantRemoveProduct = false;
                                // Each successful call returns a fresh OrderedProduct built from
                                // the current product's uniqueId.
                                return new OrderedProduct(product.uniqueId, false);
                        }

                        return null;
                }

                public void TransferProductTo(IProductTransferTarget target) {
                        // Cooking restarts before the null check, so even a null target empties
                        // the slot.
                        isEmpty = true;
                        if (target != null) {
                                // The slot renderer stays hidden while the clone animates, and the
                                // completion callback shows it again and notifies the target.
                                slotRenderer.enabled = false;
                                target.OnProductTransferStarted(new OrderedProduct(product.uniqueId, false));
                                PlayConsumeAnimation(target, () => {
                                        slotRenderer.enabled = true;
                                        target.OnProductTransferCompleted();
                                });
                        }
                }

                public void CantConsumeProduct() {
                }

                /// <summary>
                /// The slot holds exactly one state at a time. Each state only needs to answer
                /// pause and resume.
                /// </summary>
                private abstract class AutoUtensilSlotState {
                        public abstract void Pause();
                        public abstract void Resume();
                }

                private class CookingAutoUtensilSlotState : AutoUtensilSlotState {
                        private AutoUtensilSlot utensilSlot;

                        public CookingAutoUtensilSlotState(AutoUtensilSlot utensilSlot) {
                                this.utensilSlot = utensilSlot;

                                // Cooking starts at once, then is paused immediately if the slot
                                // was already paused when this state was created.
                                StartCooking();
                                if (utensilSlot.isPaused) {
                                        Pause();
                                }
                        }

                        private void StartCooking() {
                                utensilSlot.animator.StartCookingAnimation(utensilSlot.utensil.cookingTime);
                                utensilSlot.timer.gameObject.SetActive(true);
                                // When the timer finishes, it calls MoveToWaitState, which ends
                                // this state by replacing it.
                                utensilSlot.timer.PlayCooking(utensilSlot.utensil.cookingTime, MoveToWaitState);
                        }

                        private void MoveToWaitState() {
                                // Setting false swaps currentState to a new wait state, then the
                                // finish sound plays.
                                utensilSlot.isEmpty = false;
                                utensilSlot.soundEffect.FinishCoocking();
                        }

                        public override void Pause() {
                                utensilSlot.animator.Pause();
                                utensilSlot.timer.Pause();
                        }

                        public override void Resume() {
                                // Resume runs in the reverse order of Pause: timer first, then
                                // animator.
                                utensilSlot.timer.Resume();
                                utensilSlot.animator.Resume();
                        }
                }

                private class WaitAutoUtensilSlotState : AutoUtensilSlotState {
                        /// <summary>
                        /// The wait state has no running timer, so its Pause and Resume do nothing.
                        /// </summary>
                        public WaitAutoUtensilSlotState(AutoUtensilSlot slot) {
                                slot.animator.StartFullAnimation();
                                slot.timer.gameObject.SetActive(false);
                        }

                        public override void Pause() {}
                        public override void Resume() {}
                }
        }
}
