/*
 * Moves a popup through five nested states: Closed, InQueue, Openning, Opened and Closing. The
 * public calls AddToQueue, Open, OpenOutOfQueue, Close and ForceClose all pass to the current
 * state. That state ignores the call, stores it as a flag, or replaces itself by assigning State.
 * Assigning State runs the new state's Init at once, so several transitions can chain inside one
 * call. Callbacks from the animator end the Openning and Closing phases. Init must run before any
 * other call, since it sets the first state and creates the animator.
 */
using DG.Tweening;
using System;
using System.Collections;
using Core.Analytics.Metrica;
using Core.Logs;
using UnityEngine;

namespace Core.UI
{
    public abstract class Popup : BaseGameEntity
    {
        [Tooltip("The unique id of the popup.")]
        [SerializeField] protected string id;
        [Tooltip("The priority to open this popup.")]
        [SerializeField] protected int priority;
        [Tooltip("True if popup should be automatically closed after openning.")]
        [SerializeField] protected bool autoClose;
        [Tooltip("The amount of seconds after which popup will be closed after openning.")]
        [SerializeField] protected float timeBeforeClosing;
        [Tooltip("True if popup always shows at the top of all other opened popups.")]
        [SerializeField] protected bool overlay;
        [Tooltip("True if popup should be closed on click on background of the popup.")]
        [SerializeField] protected bool closingOnBackground;
        [Tooltip("The popup animation type.")]
        [SerializeField] protected PopupAnimationType animatorType;

        public string Id { get { return id; } }
        public int Priority { get { return priority; } }
        /// <summary>
        /// The setter calls Init on the new state right away, so any transition that Init starts
        /// has finished before the setter returns. The nested states change state only through this
        /// setter, never through the field.
        /// </summary>
        protected IPopupState State
        {
            get
            {
                return state;
            }
            set
            {
                state = value;
                state.Init();
            }
        }

        /// <summary>
        /// Backing field for State; assigning it directly skips the new state's Init.
        /// </summary>
        protected IPopupState state;

        /// <summary>
        /// Shared with the Openning and Closing states, which start, finish and complete animations
        /// through it.
        /// </summary>
        protected PopupAnimation animator;

        /// <summary>
        /// Both are raised only by the InQueue state: added when a non-overlay popup enters the
        /// queue, removed when it leaves through Open or Close.
        /// </summary>
        public event Action<Popup> onAddedToQueue;
        public event Action<Popup> onRemovedFromQueue;
        /// <summary>
        /// onStartOpened fires before the opening animation starts, onFullyOpened when the Opened
        /// state is entered, and onClosed after the closing animation completes and the next state
        /// has been set.
        /// </summary>
        public event Action onStartOpened;
        public event Action onFullyOpened;
        public event Action onClosed;

        /// <summary>
        /// Order matters here: the Closed state comes first so later calls have a state to go to,
        /// and the animator's constructor deactivates the GameObject, so the popup is already
        /// hidden when InitUI runs.
        /// </summary>
        public void Init()
        {
            State = new ClosedPopupState(this);
            CreateAnimator();
            if (closingOnBackground)
            {
                CreateBackgroundButton();
            }
            InitUI();
        }

        /// <summary>
        /// Making the button the first child draws it behind the popup's other children, so it
        /// covers only the background area.
        /// </summary>
        protected void CreateBackgroundButton()
        {
            GameObject backgroundButtonObject = new GameObject("BackgroundButton");
            backgroundButtonObject.transform.SetParent(transform);
            backgroundButtonObject.transform.SetAsFirstSibling();
            backgroundButtonObject.AddComponent<PopupBackgroundButton>();
        }
        
        /// <summary>
        /// Any animatorType other than Fade or Simple leaves animator unassigned.
        /// </summary>
        protected void CreateAnimator()
        {
            switch (animatorType)
            {
                case PopupAnimationType.Fade:
                    animator = new FadePopupAnimation(this);
                    break;
                case PopupAnimationType.Simple:
                    animator = new SimplePopupAnimation(this);
                    break;
            }
        }

        /// <summary>
        /// Hook for subclasses, called last in Init, after the state, the animator and any
        /// background button exist.
        /// </summary>
        protected virtual void InitUI()
        {
        }
        
        public virtual void CleanUp()
        {
        }

        /// <summary>
        /// isQueueEmpty only matters in the Opened and Openning states, where false marks the popup
        /// to go back into the queue once it closes. The Closed state enters InQueue whatever the
        /// value.
        /// </summary>
        public void AddToQueue(bool isQueueEmpty)
        {
            State.AddToQueue(isQueueEmpty);
        }

        public void Open()
        {
            State.Open();
        }
        
        /// <summary>
        /// Unlike Open, this also works from Closed and skips the queue. From Closing it waits
        /// until the closing animation ends.
        /// </summary>
        public void OpenOutOfQueue()
        {
            State.OpenOutOfQueue();
        }

        public void Close()
        {
            State.Close();
        }

        /// <summary>
        /// From Openning, Opened or Closing this finishes the running animation at once; from
        /// InQueue it acts like Close.
        /// </summary>
        public void ForceClose()
        {
            State.ForceClose();
        }

        protected void StartAutoClosing()
        {
            StartCoroutine(AutoClosing());
        }

        /// <summary>
        /// Close goes through whatever state is current when the delay ends, so it does nothing if
        /// the popup is already Closed by then.
        /// </summary>
        protected IEnumerator AutoClosing()
        {
            yield return new WaitForSeconds(timeBeforeClosing);
            Close();
        }
        
        /// <summary>
        /// The default back action closes with animation; PopupBackgroundButton also calls this on
        /// a background click.
        /// </summary>
        public virtual void OnEscapeButton()
        {
            Close();
        }

        /// <summary>
        /// Resting state: only AddToQueue and OpenOutOfQueue leave it, and Open, Close and
        /// ForceClose are ignored.
        /// </summary>
        public class ClosedPopupState : IPopupState
        {
            private Popup popup;

            public ClosedPopupState(Popup popup)
            {
                this.popup = popup;
                CraftLog.LogPopupFormat("Popup {0} in Closed State.", popup.name);
            }

            public void Init()
            {
            }

            public void AddToQueue(bool isQueueEmpty)
            {
                popup.State = new InQueuePopupState(popup);
            }

            public void Open()
            {
            }

            public void OpenOutOfQueue()
            {
                popup.State = new OpenningPopupState(popup);
            }

            public void Close()
            {
            }

            public void ForceClose()
            {
            }
        }

        /// <summary>
        /// Plays the closing animation and records requests that arrive meanwhile. It picks the
        /// next state only when the animation completes.
        /// </summary>
        public class ClosingPopupState : IPopupState
        {
            private Popup popup;
            private bool immediatlyClosing;
            private bool isAddedToQueue;
            private bool isNeedToBeOpenedOutOfQueue;

            public ClosingPopupState(Popup popup, bool immediatlyClosing, bool isAddedToQueue)
            {
                this.popup = popup;
                this.immediatlyClosing = immediatlyClosing;
                this.isAddedToQueue = isAddedToQueue;
                CraftLog.LogPopupFormat("Popup {0} in Closing State.", popup.name);
            }

            /// <summary>
            /// The animation is started before the immediate path calls ForceClose, which then asks
            /// the animator to finish it.
            /// </summary>
            public void Init()
            {
                popup.animator.PlayClosingAnimation(FinishClosing);
                Singleton<UIAnalyticsController>.main.CloseScreen(popup.transform);
                if (immediatlyClosing)
                {
                    ForceClose();
                }
            }

            private void FinishClosing()
            {
                // The state changes before onClosed fires, so calls made by onClosed listeners
                // reach the next state, not this Closing state.
                MoveToNextState();
                if (popup.onClosed != null)
                {
                    popup.onClosed();
                }
            }

            /// <summary>
            /// A request to open out of queue wins over queueing. Example: an Opened popup gets
            /// AddToQueue(false) and then Close, so Closing starts with isAddedToQueue true; on
            /// completion it enters InQueue, which raises onAddedToQueue unless the popup is an
            /// overlay.
            /// </summary>
            private void MoveToNextState()
            {
                if (isNeedToBeOpenedOutOfQueue)
                {
                    popup.State = new OpenningPopupState(popup);
                    return;
                }
                
                if (isAddedToQueue)
                {
                    popup.State = new InQueuePopupState(popup);
                }
                else
                {
                    popup.State = new ClosedPopupState(popup);
                }
            }

            /// <summary>
            /// Here any request marks the popup for queueing, whatever isQueueEmpty says, unlike in
            /// the Opened and Openning states.
            /// </summary>
            public void AddToQueue(bool isQueueEmpty)
            {
                isAddedToQueue = true;
            }

            public void Open()
            {
            }

            public void OpenOutOfQueue()
            {
                isNeedToBeOpenedOutOfQueue = true;
            }

            public void Close()
            {
            }

            public void ForceClose()
            {
                popup.animator.FinishAnimation();
            }
        }

        /// <summary>
        /// Waits for the queue owner to call Open. An overlay popup doesn't wait: it opens straight
        /// from Init and never raises onAddedToQueue.
        /// </summary>
        public class InQueuePopupState : IPopupState
        {
            private Popup popup;

            public InQueuePopupState(Popup popup)
            {
                this.popup = popup;
                CraftLog.LogPopupFormat("Popup {0} in InQueue State.", popup.name);
            }

            public void Init()
            {
                if (popup.overlay)
                {
                    popup.State = new OpenningPopupState(popup);
                }
                else
                {
                    if (popup.onAddedToQueue != null)
                    {
                        popup.onAddedToQueue(popup);
                    }
                }
            }

            public void AddToQueue(bool isQueueEmpty)
            {
            }

            /// <summary>
            /// The state changes first, so the Openning Init (activation, onStartOpened, animation
            /// start) runs before onRemovedFromQueue fires.
            /// </summary>
            public void Open()
            {
                popup.State = new OpenningPopupState(popup);
                if (popup.onRemovedFromQueue != null)
                {
                    popup.onRemovedFromQueue(popup);
                }
            }

            public void OpenOutOfQueue()
            {
                Open();
            }

            /// <summary>
            /// Leaving the queue without opening still raises onRemovedFromQueue, after the state
            /// has become Closed.
            /// </summary>
            public void Close()
            {
                popup.State = new ClosedPopupState(popup);
                if (popup.onRemovedFromQueue != null)
                {
                    popup.onRemovedFromQueue(popup);
                }
            }

            public void ForceClose()
            {
                Close();
            }
        }

        /// <summary>
        /// isNeedToBeAddedToQueue is carried over from Openning, so a queue request made during
        /// opening still reaches Closing.
        /// </summary>
        public class OpenedPopupState : IPopupState
        {
            private Popup popup;
            private bool isNeedToBeAddedToQueue;

            public OpenedPopupState(Popup popup, bool isNeedToBeAddedToQueue)
            {
                this.popup = popup;
                this.isNeedToBeAddedToQueue = isNeedToBeAddedToQueue;
                CraftLog.LogPopupFormat("Popup {0} in Opened State.", popup.name);
            }

            public void Init()
            {
                if (popup.autoClose)
                {
                    popup.StartAutoClosing();
                }
                if (popup.onFullyOpened != null)
                {
                    popup.onFullyOpened();
                }
            }

            /// <summary>
            /// A request made while the queue is empty is dropped, so the popup closes to Closed
            /// instead of going back into the queue.
            /// </summary>
            public void AddToQueue(bool isQueueEmpty)
            {
                if (!isQueueEmpty)
                {
                    isNeedToBeAddedToQueue = true;
                }
            }

            public void Open()
            {
            }

            public void OpenOutOfQueue()
            {
            }

            public void Close()
            {
                popup.State = new ClosingPopupState(popup, false, isNeedToBeAddedToQueue);
            }

            public void ForceClose()
            {
                popup.State = new ClosingPopupState(popup, true, isNeedToBeAddedToQueue);
            }
        }

        /// <summary>
        /// Requests made during the opening animation are stored as flags and applied by
        /// FinishOpenning; ForceClose is the only one that acts at once.
        /// </summary>
        public class OpenningPopupState : IPopupState
        {
            private Popup popup;
            private bool isNeedToBeClosed;
            private bool isNeedToBeAddedToQueue;
            private bool isForceClosing;

            public OpenningPopupState(Popup popup)
            {
                this.popup = popup;
                CraftLog.LogPopupFormat("Popup {0} in Openning State.", popup.name);
            }

            public void Init()
            {
                // The popup is activated first because the animator's constructor deactivated it.
                // Overlay popups then move to the last sibling so they draw above the other
                // siblings.
                popup.animator.SetPopupActive();
                if (popup.overlay)
                {
                    popup.transform.SetAsLastSibling();
                }
                Singleton<UIAnalyticsController>.main.AddScreen(popup.transform);
                if (popup.onStartOpened != null)
                {
                    popup.onStartOpened();
                }
                popup.animator.PlayOpenningAnimation(FinishOpenning);
            }

            private void FinishOpenning()
            {
                if (isForceClosing)
                {
                    return;
                }
                // A Close received during the animation goes straight to an animated Closing, so
                // the Opened state, auto-closing and onFullyOpened are all skipped.
                if (isNeedToBeClosed)
                {
                    popup.State = new ClosingPopupState(popup, false, isNeedToBeAddedToQueue);
                }
                else
                {
                    popup.State = new OpenedPopupState(popup, isNeedToBeAddedToQueue);
                }
            }

            public void AddToQueue(bool isQueueEmpty)
            {
                if (!isQueueEmpty)
                {
                    isNeedToBeAddedToQueue = true;
                }
            }

            public void Open()
            {
            }

            public void OpenOutOfQueue()
            {
            }

            public void Close()
            {
                isNeedToBeClosed = true;
            }

            /// <summary>
            /// FinishAnimation runs while this state is current, so FinishOpenning skips its own
            /// transition and the Closing state assigned next is the only one entered.
            /// </summary>
            public void ForceClose()
            {
                isForceClosing = true;
                popup.animator.FinishAnimation();
                popup.State = new ClosingPopupState(popup, true, isNeedToBeAddedToQueue);
            }
        }

        /// <summary>
        /// Every state takes all five requests. A state that doesn't handle one leaves its body
        /// empty, so the call is silently ignored.
        /// </summary>
        public interface IPopupState
        {
            void Init();
            void AddToQueue(bool isQueueEmpty);
            void Open();
            void OpenOutOfQueue();
            void Close();
            void ForceClose();
        }
    }
}
