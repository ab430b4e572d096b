/*
 * Cooks products for all of its child slots at once, using a small state machine. In the waiting
 * state a tap starts cooking. The cooking state shows the timer, and when the timer completes it
 * fills every empty slot and returns to waiting. While cooking, further taps are ignored. Pause
 * and resume requests are forwarded to the timer, but only while the timer is visible, and always
 * to every slot.
 */
using UnityEngine;
using Core;
using Game.Kitchen.Utensils.Animators;

using Game.Audio;
using Game.Kitchen.Utensils.Animations;
using Game.Kitchen.Core;
using Game.Kitchen.Products;
using Game.Kitchen.Input;

namespace Game.Kitchen.Utensils
{
    [RequireComponent(typeof(BoxCollider2D))]
    public class Multivariate : Utensil, IPausable, ITouchDownIteractive
    {
        [Tooltip("Specifies the product which is produced by this utensil.")]
        public AutoCookingProduct product;

        /// <summary>
        /// Collected in child order, so the index used by GetSlotAt follows the hierarchy order.
        /// </summary>
        private MultivariateSlot[] slots;
        private CookingTimer timer;
        private MultivariateState state;
        private MultivariateAnimator animator;

        /// <summary>
        /// Caches the slots, timer and animator here because the state constructors created from
        /// Start use the timer and the animator right away.
        /// </summary>
        protected virtual void Awake()
        {
            slots = GetComponentsInChildren<MultivariateSlot>();
            timer = GetComponentInChildren<CookingTimer>();
            animator = GetComponent<MultivariateAnimator>();

            ActivityHandler.RegisterClickable(this, gameObject);
        }

        void Start()
        {
            // The waiting state's constructor hides the timer and starts the waiting animation, so
            // the utensil begins idle.
            state = new WaitingMultivariateState(this);
            PauseHandler.RegisterPausable(this);
        }

        void OnDestroy()
        {
            PauseHandler.UnregisterPausable(this);
        }

        /// <summary>
        /// An index outside the child slot count throws IndexOutOfRangeException.
        /// </summary>
        public MultivariateSlot GetSlotAt(int index)
        {
            return slots[index];
        }

        #region IPausable

        public void OnPause()
        {
            // The timer is inactive in the waiting state, so it is paused only while it is shown.
            if (timer.gameObject.activeSelf)
            {
                timer.Pause();
            }
            foreach (MultivariateSlot slot in slots)
            {
                slot.Pause();
            }
        }

        public void OnResume()
        {
            if (timer.gameObject.activeSelf)
            {
                timer.Resume();
            }
            foreach (MultivariateSlot slot in slots)
            {
                slot.Resume();
            }
        }

        #endregion


        public void HandleDown()
        {
            // Delegates to the current state: waiting starts cooking, and cooking ignores the tap.
            state.TurnOnMultivariate();
        }

        /// <summary>
        /// Each subclass decides what a tap does. Transitions happen by assigning a new state
        /// object to multivariate.state.
        /// </summary>
        private abstract class MultivariateState
        {
            public abstract void TurnOnMultivariate();
        }

        private class CookingMultivariateState : MultivariateState
        {
            private Multivariate multivariate;

            /// <summary>
            /// Cooking starts as soon as this state is created, so a tap in the waiting state
            /// begins cooking immediately.
            /// </summary>
            public CookingMultivariateState(Multivariate multivariate)
            {
                this.multivariate = multivariate;
                StartCooking();
            }

            private void StartCooking()
            {
                multivariate.timer.gameObject.SetActive(true);
                // cookingTime comes from the base utensil; the timer scales its clip so that it
                // ends after this many seconds.
                multivariate.timer.PlayCooking(multivariate.cookingTime, OnCookingCompleted);
                multivariate.animator.PlayCookingAnimation();
            }

            private void OnCookingCompleted()
            {
                foreach (MultivariateSlot slot in multivariate.slots)
                {
                    // Only empty slots are filled; setting isEmpty to false plays each one's full
                    // animation, and slots that are still full keep their current state.
                    if (slot.isEmpty)
                    {
                        slot.isEmpty = false;
                    }
                }

                // Returning to waiting also hides the timer again, through the waiting state's
                // constructor.
                multivariate.state = new WaitingMultivariateState(multivariate);
            }

            public override void TurnOnMultivariate()
            {
                
            }
        }

        private class WaitingMultivariateState : MultivariateState
        {
            private Multivariate multivariate;

            /// <summary>
            /// Every transition into waiting hides the timer and replays the waiting animation.
            /// </summary>
            public WaitingMultivariateState(Multivariate multivariate)
            {
                this.multivariate = multivariate;
                this.multivariate.timer.gameObject.SetActive(false);
                this.multivariate.animator.PlayWaitingAnimation();
            }

            public override void TurnOnMultivariate()
            {
                multivariate.state = new CookingMultivariateState(multivariate);
            }
        }
    }
}
