/*
 * Drives one kitchen customer as a state machine of nested VisitorState classes that run on the
 * shared Visitor fields. Assigning State calls Init, and Update, FixedUpdate, product, pause and
 * booster calls go to the current state. The usual path is SetSpawnPoint, then EnterKitchenState
 * walking in, then WaitForOrderState with a TimeManager patience timer, taking ordered products
 * through HeadWaiter and a transfer target. It then moves to HappyState or DisappointedState, and
 * LeaveKitchenState walks off screen, raises OnVisitorLeftKitchen and returns to idle. LEVEL_STOP
 * switches to ForceLeaveKitchenState. The order and analytics behaviour are read once waiting
 * starts, so SetOrder and SetAnalyticsBehavior have to come before that.
 */
using Core;
using Core.Data;
using DG.Tweening;
using Game.Kitchen.Core;
using Game.Kitchen.Orders;
using Game.Kitchen.Products;
using Game.Kitchen.Visitors.Animations;
using Game.Kitchen.Visitors.Data;
using Game.Kitchen.Visitors.Spawning;
using Game.Levels;
using Game.Timing;
using System;
using System.Collections;
using System.Linq;
using UnityEngine;

namespace Game.Kitchen.Visitors
{
    [RequireComponent(typeof(Rigidbody2D))]
    public class Visitor : BaseGameEntity, IVisitor, IProductConsumer, IPausable
    {
        private VisitorState state;
        /// <summary>
        /// The setter does not tear down the previous state; OnStopGame and OnDestroy call Destroy
        /// explicitly. Init runs after the new state's constructor.
        /// </summary>
        private VisitorState State
        {
            get { return state; }
            set {
                state = value;
                state.Init();
            }
        }

        /// <summary>
        /// These statics are shared by every visitor at once.
        /// </summary>
        public static float PriceFactor = 1;
        public static float MoveSpeed = 5f;
        /// <summary>
        /// This is the fraction of the full wait time given back per delivered item. With a 20 s
        /// wait, 0.35 adds 7 s.
        /// </summary>
        public static float TimerRestorePercentage = 0.35f;
        /// <summary>
        /// Global switch for both the like icon and the like animation.
        /// </summary>
        public static bool ShowLike = false;

        private IVisitorRendererStateMachine animator;

        public event Action<IVisitor> OnVisitorLeftKitchen;
        
        private ISpawnPoint spawnPoint;
        private Order order;
        private Rigidbody2D body;
        private VisitorPatience patience;
        private ILevelAnalyticsBehavior levelAnalyticsBehavior;

        /// <summary>
        /// Multiplies waitForOrderCooldown to give the wait timer's length.
        /// </summary>
        public float waitTimerFactor { get; set; } // multiplier for timer duration
        public float tipAmount { get; set; }
        public float waitForOrderCooldown { get; set; }
        public float rightExitPosition { get; private set; }
        public float leftExitPosition { get; private set; }

        private Vector2 size;
        public float width {
            get { return size.x; }
        }
        public float height {
            get { return size.y; }
        }

        private bool isPaused = false;

        void Awake()
        {
            base.ListenTo("LEVEL_STOP", OnStopGame);

            body = GetComponent<Rigidbody2D>();
            waitTimerFactor = 1;

            VisitorSettings settings = DataManager.Data.First<VisitorSettings>();
            this.size = settings.visitorSize;
            // IdleState overrides nothing, so it is built here without a visitor reference.
            State = new IdleState(null);

            patience = new VisitorPatience(settings);
            // Mood changes are forwarded to the spawn point's display.
            patience.OnMoodChanged += OnMoodChanged;

            animator = GetComponentInChildren<IVisitorRendererStateMachine>();
        }

        void Start()
        {
            PauseHandler.RegisterPausable(this);
        }

        public override string ToString()
        {
            return State.GetType().Name + " " + base.name;
        }

        void OnDestroy()
        {
            // Destroying the state lets a waiting state stop its timer and unregister from
            // HeadWaiter.
            State.Destroy();
            PauseHandler.UnregisterPausable(this);

            base.Ignore("LEVEL_STOP", OnStopGame);
        }
        
        #region Exits
        public void SetExitPositions(float rightExit, float leftExit)
        {
            rightExitPosition = rightExit;
            leftExitPosition = leftExit;
        }
        #endregion Exits
        
        #region Spawn and Move

        public void SetSpawnPoint(ISpawnPoint point, KitchenEntrance enterance)
        {
            spawnPoint = point;
            // The order is passed to the spawn point before walking begins.
            spawnPoint.ShowOrder(order);

            StartLogVisitorMoving(enterance);

            MoveTo(point.position);
        }

        private void StartLogVisitorMoving(KitchenEntrance enterance)
        {}

        public void FinishLogVisitorMoving()
        {}

        private void MoveTo(Vector3 position)
        {
            // A visitor already on its spot skips walking and starts waiting at once, sending the
            // same VISITOR_WAITS as EnterKitchenState does on arrival.
            if (Vector3.Distance(transform.position, position) < 0.001f)
            {
                State = new WaitForOrderState(this);
                base.Notify("VISITOR_WAITS");
            }
            else
            {
                State = new EnterKitchenState(this, position);
            }
        }
        #endregion Spawn and Move

        #region State Machine Properies

        /// <summary>Visitor parent class. Every state should be inherited from this.</summary>
        private abstract class VisitorState
        {
            protected Visitor visitor { get; private set; }
            public VisitorState(Visitor visitor) {
                this.visitor = visitor;
            }

            /// <summary>
            /// By default a state refuses products, has priority 0, returns no transfer target and
            /// ignores pause and boosters. Only states that override these react.
            /// </summary>
            public virtual void Init() {}
            public virtual void Update() {}
            public virtual void FixedUpdate() {}
            public virtual bool CanTakeProduct(IProduct product) { return false; }
            public virtual int consumePriority { get { return 0; } }
            public virtual IProductTransferTarget GetTransferTarget() { return null; }
            public virtual void Pause() {}
            public virtual void Resume() {}
            public virtual void Destroy() {}
            public virtual void ApplyJazzBandBooster() {}
            public virtual bool HasProductInOrder(IProduct product) { return false; }
            public virtual void ResetWaiting() {}
        }
        #endregion State Machine Properies

        #region State Machine Methods

        void Update()
        {
            State.Update();
        }

        void FixedUpdate()
        {
            State.FixedUpdate();
        }

        void OnMoodChanged(VisitorMood mood)
        {
            spawnPoint.SetVisitorMood(mood);
        }
        #endregion State Machine Methods

        #region IVisitor Members

        public void SetOrder(Order order)
        {
            this.order = order;
        }

        public bool CanTakeProduct(IProduct product)
        {
            return State.CanTakeProduct(product);
        }

        public int consumePriority {
            get {
                return State.consumePriority;
            }
        }

        private void OnStopGame()
        {
            // Only active visitors are sent away. The current state is destroyed first so its
            // timer and HeadWaiter registration end. OnResume then clears the pause flag and
            // restarts the animator.
            if(base.gameObject.activeSelf)
            {
                State.Destroy();
                this.State = new ForceLeaveKitchenState(this);

                OnResume();
            }
        }

        public IProductTransferTarget GetTransferTarget()
        {
            return State.GetTransferTarget();
        }

        public void OnPause()
        {
            isPaused = true;
            State.Pause();
            animator.Pause();
        }

        public void OnResume()
        {
            isPaused = false;
            State.Resume();
            animator.Resume();

        }

        public void ApplyJazzBandBooster(float waitTimerFactor)
        {
            // The factor is stored before the state reacts, because visitorWaitTime reads it.
            this.waitTimerFactor = waitTimerFactor;
            State.ApplyJazzBandBooster();
        }

        public bool HasProductInOrder(IProduct product)
        {
            return State.HasProductInOrder(product);
        }

        public void SetAnalyticsBehavior(ILevelAnalyticsBehavior levelAnalyticsBehavior)
        {
            this.levelAnalyticsBehavior = levelAnalyticsBehavior;
        }

        public void ResetWaitingState()
        {
            State.ResetWaiting();
        }

        #endregion IVisitor Members

        #region State Machine Class Implementations

        #region IdleState
        private class IdleState : VisitorState
        {
            public IdleState(Visitor visitor) : base(visitor) { }
        }
        #endregion IdleState

        #region EnterKitchenState
        private class EnterKitchenState : VisitorState
        {
            private const float REACHED_TARGET_THREHOLD = 0.2f;
            
            private bool targetReached {
                get {
                    // Only x is compared, within 0.2 units.
                    return Mathf.Abs(visitor.transform.position.x - targetPosition.x) < REACHED_TARGET_THREHOLD;
                }
            }
            
            private Vector3 targetPosition;

            public EnterKitchenState(Visitor visitor, Vector3 targetPosition) : base(visitor) {
                this.targetPosition = targetPosition;

                // Patience is full while the visitor walks in.
                visitor.patience.SetLevel(1);
				// The enter animation lasts the walking time. A distance of 10 at speed 5 gives 2
				// s, and the distance is never taken as less than 0.1.
				float distanceToTravel = Mathf.Max(0.1f, Mathf.Abs(visitor.transform.localPosition.x - targetPosition.x));

                visitor.animator.SortingOrder = 5;
				visitor.animator.PlayEnterAnimation(distanceToTravel / MoveSpeed);
            }

            public override void FixedUpdate()
            {
                if (!visitor.isPaused)
                {
                    // The velocity is recomputed every physics step toward the target.
                    visitor.body.velocity = ((targetPosition - visitor.transform.localPosition).normalized * MoveSpeed);

                    if (targetReached)
                    {
                        // The visitor snaps exactly onto the target before waiting, so the
                        // leftover offset of up to 0.2 is removed.
                        visitor.transform.position = targetPosition;
                        visitor.State = new WaitForOrderState(visitor);
                        visitor.Notify("VISITOR_WAITS");
                        visitor.body.velocity = Vector3.zero;
                    }
                }
                else
                {
                    // While paused the body is held still.
                    visitor.body.velocity = Vector3.zero;
                }
            }
        }
        #endregion EnterKitchenState

        #region WaitForOrderState

        private class WaitForOrderState : VisitorState
        {
            private int waitTimerId;
            /// <summary>
            /// The timer is locked while the bubble coroutine is pending, so Resume does not
            /// restart the timer before that coroutine does.
            /// </summary>
            private bool timerLocked { 
                get {
                    return bubbleAnimationCoroutine != null;
                }
            }

            /// <summary>
            /// Sum of the prices of items whose transfer has started. It is used for payment.
            /// </summary>
            private int costOfTakenProducts = 0;
            /// <summary>
            /// Stops MoveAway from running twice, once from the timer and once from StopWait.
            /// </summary>
            private bool alreadyLeft = false;
            /// <summary>
            /// Set by the first of two callbacks that OnWaitSecondAnimation waits for.
            /// </summary>
            private bool isFirstAnimationFinished;

            private Coroutine bubbleAnimationCoroutine;

            private bool thanksAnimationIsRunning = false;
            private float fullWaitingTime;
            /// <summary>
            /// Percent of wait time left, from 0 to 100, reported as consumePriority.
            /// </summary>
            private int consumePriorityValue = 100;
            private float percentLeftToEnd = 1;
            private bool isVisitorLeaveAfterPatienceFellBelowZero;
            private float visitorWaitTime {
                get {
                    return visitor.waitForOrderCooldown * visitor.waitTimerFactor;
                }
            }
            /// <summary>
            /// Levels with a numeric id up to this value do not end the wait by timer.
            /// </summary>
            private const int NotLeaveWithZeroPatienceTillThatLevel = 6;

            public WaitForOrderState(Visitor visitor) : base(visitor) {
                // Registering makes this visitor a candidate to receive products.
                HeadWaiter.main.RegisterProductConsumer(visitor);

                isVisitorLeaveAfterPatienceFellBelowZero = ShouldVisitorLeaverAfterPatienceFellBelowZero();

                if(isVisitorLeaveAfterPatienceFellBelowZero)
                {
                    // In leaving mode the timer ending calls MoveAway.
                    waitTimerId = TimeManager.main.StartTimer(visitorWaitTime, OnWaitTimerTick, MoveAway, false);
                }
                else
                {
                    // Otherwise the timer has no end callback, so patience can run out without the
                    // visitor leaving.
                    waitTimerId = TimeManager.main.StartTimer(visitorWaitTime, OnWaitTimerTick, null, true);
                }
                
                fullWaitingTime = 0;

                visitor.spawnPoint.ShowOrderBubble(visitor);
                visitor.spawnPoint.SetVisitorMood(VisitorMood.Happy);

                SetUpVisitorTimerUI();

                visitor.patience.OnMoodChanged += OnMoodChanged;

                // The happy animation lasts the happy share of the wait time.
                visitor.animator.PlayHappyAnimation(visitor.patience.GetMoodFraction(VisitorMood.Happy) * visitorWaitTime);
                visitor.animator.OnThanksAnimationFinished += OnThanksAnimationFinished;

                visitor.animator.SortingOrder = 10;
                visitor.FinishLogVisitorMoving();

                visitor.levelAnalyticsBehavior.AddProducts(visitor.order.totalItems);
            }

            private bool ShouldVisitorLeaverAfterPatienceFellBelowZero()
            {
                int levelNumber;
                // A numeric id such as "4" keeps the visitor waiting; "7", or an id that does not
                // parse, lets it leave.
                if(int.TryParse(Profiles.Profile.main.CurrentLevelInfo.CurrentLevelId, out levelNumber))
                {
                    if(levelNumber <= NotLeaveWithZeroPatienceTillThatLevel)
                    {
                        return false;
                    }
                }
                
                return true;
            }

            void OnThanksAnimationFinished()
            {
                thanksAnimationIsRunning = false;
                
                // If the mood is unchanged, OnMoodChanged is called directly so the mood animation
                // is replayed after the thanks animation.
                VisitorMood lastMood = visitor.patience.currentMood;
                visitor.patience.SetLevel(percentLeftToEnd);
                if (lastMood == visitor.patience.currentMood)
                {
                    OnMoodChanged(lastMood);
                }
            }

            public override void Update()
            {
                if(!visitor.isPaused)
                {
                    fullWaitingTime += Time.deltaTime;
                }
            }

            public override void Destroy()
            {
                base.Destroy();
                // Leaving before completion counts the whole order as failed.
                if (!visitor.order.isCompleted)
                {
                    visitor.levelAnalyticsBehavior.AddProductsFailed(visitor.order.totalItems);
                }
                
                visitor.patience.OnMoodChanged -= OnMoodChanged;
                visitor.animator.OnThanksAnimationFinished -= OnThanksAnimationFinished;

                // The singleton null checks allow teardown while the scene is unloading.
                if(TimeManager.main != null)
                {
                    TimeManager.main.StopTimer(waitTimerId);
                }
                
                if(HeadWaiter.main != null)
                {
                    HeadWaiter.main.UnRegisterProductConsumer(visitor);
                }

                visitor.levelAnalyticsBehavior.AddVisitorWaitingTime(fullWaitingTime);
            }

            void OnMoodChanged(VisitorMood mood)
            {
                if (!thanksAnimationIsRunning)
                {
                    // This gives the time left in the current mood. With a fraction of 0.4, a
                    // level of 1.0 and 0.8 left, it is 0.4 - 0.2 = 0.2, times a 20 s wait, which
                    // is 4 s.
                    float duration = visitor.patience.GetMoodFraction(mood) - (visitor.patience.GetMoodLevel(mood) - percentLeftToEnd);
                    duration *= visitorWaitTime;

                    switch (mood)
                    {
                        case VisitorMood.Happy:
                            visitor.animator.PlayHappyAnimation(duration);
                            break;
                        case VisitorMood.Warried:
                            visitor.animator.PlayWarriedAnimation(duration);
                            break;
                        case VisitorMood.Angry:
                            // Angry plays with no end, since no later mood follows.
                            visitor.animator.PlayAngryAnimation(Mathf.Infinity);
                            break;
                    }
                    
                    visitor.spawnPoint.MakeLikeIconVisible(IsNeedShowLikeIcon());
                }
            }

            void ResetTimer()
            {
                // The timer is left paused; CompleteOrderItem resumes or stops it afterwards.
                TimeManager.main.PauseTimer(waitTimerId);
                TimeManager.main.ProlongTimer(waitTimerId, TimerRestorePercentage * visitorWaitTime);

                // Priority rises by the restore share and is capped at 100. For example, 50
                // becomes about 85, and 80 would become 115 and is cut to 100. percentLeftToEnd
                // follows the new value.
                consumePriorityValue = (int)(((consumePriorityValue / 100f) + TimerRestorePercentage) * 100);
                if (consumePriorityValue > 100) consumePriorityValue = 100;
                percentLeftToEnd = consumePriority / 100f;
            }

            void OnWaitTimerTick(float timeLeftToEnd, float percentLeftToEnd)
            {
                this.percentLeftToEnd = percentLeftToEnd;

                visitor.patience.SetLevel(percentLeftToEnd);
                visitor.spawnPoint.FillTimer(timeLeftToEnd, percentLeftToEnd);                
                
                // Fresher visitors get a higher priority.
                consumePriorityValue = (int)(percentLeftToEnd * 100);
            }

            void MoveAway()
            {
                if (visitor.spawnPoint != null && !alreadyLeft)
                {
                    alreadyLeft = true;
                    visitor.patience.OnMoodChanged -= OnMoodChanged;
                    visitor.animator.OnThanksAnimationFinished -= OnThanksAnimationFinished;

                    visitor.spawnPoint.FillTimer(0, 0);
                    visitor.spawnPoint.HideOrderBubble();

                    HeadWaiter.main.UnRegisterProductConsumer(visitor);

                    // Payment covers only the items delivered so far, scaled by PriceFactor.
                    int productPrice = (int)(costOfTakenProducts * PriceFactor);

                    if (visitor.order.isCompleted) {
                        visitor.State = new HappyState(visitor);
                    } else {
                        visitor.State = new DisappointedState(visitor, productPrice);
                        visitor.levelAnalyticsBehavior.AddProductsFailed(visitor.order.totalItems);
                    }

                    if (visitor.order.FinishAny)
                    {
                        visitor.spawnPoint.ShowMoney(productPrice);
                    }

                    visitor.levelAnalyticsBehavior.AddVisitorWaitingTime(fullWaitingTime);
                }
            }

            public override bool CanTakeProduct(IProduct product)
            {
                // Only an OrderedProduct whose uniqueId matches an order item is accepted.
                return (product is OrderedProduct) && (visitor.order.IndexOfItemWith(product.uniqueId) >= 0);
            }

            void CompleteOrderItem(int itemIndex)
            {
                // Runs when a product arrives. ProductTaken's return value becomes the reward
                // shown as the item hides.
                int reward = visitor.spawnPoint.ProductTaken();

                if (IsNeedShowLikeAnimation())
                {
                    // Both callbacks go to OnWaitSecondAnimation, which continues only after the
                    // second one.
                    visitor.spawnPoint.ShowLikeAnimation(OnWaitSecondAnimation);
                    visitor.spawnPoint.HideOrderItem(itemIndex, reward, OnWaitSecondAnimation);
                }
                else
                {
                    visitor.spawnPoint.HideOrderItem(itemIndex, reward, OnOrderItemHidden);
                }

                if (visitor.order.totalItems >= 1)
                {
                    visitor.animator.PlayThanksAnimation();
                    thanksAnimationIsRunning = true;
                }

                ResetTimer();
                if (visitor.order.isCompleted)
                {
                    visitor.animator.SortingOrder = -10;
                    // In leaving mode the timer is stopped here. In waiting mode StopWait stops it
                    // once the item is hidden.
                    if(isVisitorLeaveAfterPatienceFellBelowZero)
                    {
                        TimeManager.main.StopTimer(waitTimerId);
                    }                    
                }
                else
                {
                    // For an unfinished order the timer UI is refreshed with the restored time and
                    // the timer runs on.
                    SetUpVisitorTimerUI();
                    TimeManager.main.ResumeTimer(waitTimerId);
                }
                
                visitor.Notify("PRODUCT_TAKEN_BY_VISITOR");
            }

            void SetUpVisitorTimerUI()
            {
                visitor.spawnPoint.FillTimer(visitorWaitTime * percentLeftToEnd, percentLeftToEnd);
                visitor.patience.SetLevel(percentLeftToEnd);

                visitor.spawnPoint.MakeLikeIconVisible(IsNeedShowLikeIcon());
            }
            
            void CountLevelGoal()
            {
                // This runs when a transfer starts. The tip uses the time left before ResetTimer
                // restores any. With a tip of 10, 0.85 left and a factor of 1, the tip is 8; with
                // 30 in products, 38 is paid.
                if (IsNeedShowLikeAnimation())
                {
                    visitor.Notify("VISITOR_LIKED", 1);
                }

                visitor.Notify("PRODUCT_TAKEN_AMOUNT", 1);
                
                visitor.levelAnalyticsBehavior.AddProductDone();
                    
                if (visitor.order.isCompleted)
                {
                    int productsPrice = (int) (costOfTakenProducts * PriceFactor);
                    int money = (int) (visitor.tipAmount * percentLeftToEnd * PriceFactor);
                    int overallMoney = productsPrice + money;
                    
                    visitor.levelAnalyticsBehavior.AddTips(money);
                    visitor.Notify("VISITOR_PAYED", overallMoney);
                }
            }

            void OnWaitSecondAnimation()
            {
                if (!isFirstAnimationFinished)
                {
                    isFirstAnimationFinished = true;
                    return;
                }

                isFirstAnimationFinished = false;

                OnOrderItemHidden();
            }

            void OnOrderItemHidden()
            {
                // A finished order ends the wait. Otherwise the bubble animates after a one-second
                // pause.
                if (visitor.order.isCompleted)
                {
                    StopWait();
                }
                else
                {
                    if (bubbleAnimationCoroutine == null)
                    {
                        // Only one pending bubble coroutine is kept.
                        bubbleAnimationCoroutine = visitor.StartCoroutine(WaitForBubbleAnimation());
                    }
                }
            }

            void StopWait()
            {
                if (bubbleAnimationCoroutine != null)
                {
                    visitor.StopCoroutine(bubbleAnimationCoroutine);
                    bubbleAnimationCoroutine = null;
                }

                TimeManager.main.StopTimer(waitTimerId);
                MoveAway();
            }

            IEnumerator WaitForBubbleAnimation()
            {
                // After one second the timer resumes unless the game is paused, and the handle is
                // cleared so Resume can work again.
                yield return new WaitForSeconds(1f);

                if (visitor.spawnPoint != null)
                {
                    if (!visitor.isPaused)
                    {
                        TimeManager.main.ResumeTimer(waitTimerId);
                    }
                    visitor.spawnPoint.AnimateBubble();
                }

                bubbleAnimationCoroutine = null;
            }

            public override IProductTransferTarget GetTransferTarget()
            {
                // A new target is made for each transfer, starting at the visitor's position at
                // that moment.
                return new WaitForOrderProductTransferTarget(this);
            }

            public override int consumePriority {
                get {
                    return consumePriorityValue;
                }
            }

            public override void Pause()
            {
                TimeManager.main.PauseTimer(waitTimerId);
            }

            public override void Resume()
            {
                if (!timerLocked)
                    TimeManager.main.ResumeTimer(waitTimerId);
            }

            // Jazz Band upgrade booster
            public override void ApplyJazzBandBooster()
            {
                // Lengthens the running timer by the booster factor.
                TimeManager.main.ProlongTimerDurationBy(waitTimerId, visitor.waitTimerFactor);
            }

            public override bool HasProductInOrder(IProduct product)
            {
                return visitor.order.IndexOfItemWith(product.uniqueId) != -1;
            }

            private bool IsNeedShowLikeAnimation()
            {
                return visitor.order.isCompleted && IsNeedShowLikeIcon();
            }

            private bool IsNeedShowLikeIcon()
            {
                // The like icon shows only while the time left is above the worried mood's level
                // and ShowLike is on.
                return percentLeftToEnd > visitor.patience.GetMoodLevel(VisitorMood.Warried) && ShowLike;
            }

            public override void ResetWaiting() 
            {
                // Refills the timer and priority to full.
                TimeManager.main.ProlongTimer(waitTimerId, visitorWaitTime);

                percentLeftToEnd = 1;
                consumePriorityValue = 100;
                
                SetUpVisitorTimerUI();
            }

            private class WaitForOrderProductTransferTarget : IProductTransferTarget
            {
                private WaitForOrderState state;
                /// <summary>
                /// Stays -1 until a transfer starts.
                /// </summary>
                private int orderedItemIndex = -1;

                public Vector3 position { get; private set; }
                public Vector3 scale { 
                    get {
                        return Vector3.one;
                    }
                }

                public WaitForOrderProductTransferTarget(WaitForOrderState state)
                {
                    this.state = state;
                    this.position = state.visitor.transform.position;
                }

                public void OnProductTransferStarted(IProduct product)
                {
                    orderedItemIndex = state.visitor.order.IndexOfItemWith(product.uniqueId);
                    // The flight target moves from the visitor to the order item's slot.
                    position = state.visitor.spawnPoint.GetPositionOfItem(orderedItemIndex);

                    state.costOfTakenProducts += state.visitor.order.GetItemAt(orderedItemIndex).price;
                    state.visitor.spawnPoint.FadeOrderItem(orderedItemIndex);
                    // The item is marked complete when the transfer starts, so isCompleted can
                    // already be true when CountLevelGoal runs.
                    state.visitor.order.SetItemComplete(orderedItemIndex);

                    state.CountLevelGoal();
                }

                public void OnProductTransferCompleted()
                {
                    state.CompleteOrderItem(orderedItemIndex);
                }
            }
        }

        #endregion WaitForOrderState

        #region HappyState

        private class HappyState : VisitorState
        {
            public HappyState(Visitor visitor) : base(visitor) {
                // Subscribing before playing ensures the finish callback is caught.
                // OnAnimationCompleted unsubscribes it.
                visitor.animator.OnSatisfiedAnimationFinished += OnAnimationCompleted;
                visitor.animator.PlaySatisfiedAnimation();
            }

            private void OnAnimationCompleted()
            {
                visitor.animator.OnSatisfiedAnimationFinished -= OnAnimationCompleted;

                visitor.animator.PlayHappyLeavingAnimation();
                visitor.State = new LeaveKitchenState(visitor);
            }
        }

        #endregion HappyState
        
        #region DisappointedState
        private class DisappointedState : VisitorState
        {
            private int costOfOrder;

            public DisappointedState(Visitor visitor,
                                     int costOfOrder) : base(visitor)
            {
                this.costOfOrder = costOfOrder;
            }

            public override void Init()
            {
                // The notice is sent once, when the state is assigned.
                visitor.Notify("VISITOR_DISSAPOINTED");
            }

            public override void Update()
            {
                base.Update();
                
                // On the first unpaused frame the visitor pays for the delivered items and starts
                // leaving.
                if(!visitor.isPaused)
                {
                    visitor.animator.PlayAngryLeavingAnimation();
                    visitor.Notify("VISITOR_PAYED", costOfOrder);
                
                    visitor.State = new LeaveKitchenState(visitor);
                }
            }

            public override void ResetWaiting() 
            {
                visitor.animator.PlayThanksAnimation();
                // A new WaitForOrderState registers again and starts a fresh timer.
                visitor.State = new WaitForOrderState(visitor);
            }
        }
        #endregion DisappointedState

        #region LeaveKitchenState
        private class LeaveKitchenState : VisitorState
        {
            private float directionFactor;
            private Renderer visitorRenderer;

            public LeaveKitchenState(Visitor visitor) : base(visitor) {
                // Walks off to the left or the right with equal chance.
                directionFactor = UnityEngine.Random.value > 0.5f ? 1 : -1;

				if (visitor.spawnPoint != null)
				{
					visitor.spawnPoint.HideMoney();
					// Frees the spot for the next visitor before this one is off screen.
					visitor.spawnPoint.free = true;
				}

                visitor.spawnPoint = null;

                visitor.Notify("VISITOR_LEAVED");
                visitor.animator.SortingOrder = -5;
                visitorRenderer = visitor.GetComponentInChildren<Renderer>();
            }

            public override void Update()
            {
                // The visitor counts as gone once no camera renders it.
                if (!visitorRenderer.isVisible)
                {
                    OnKitchenLeft();
                }
            }

            public override void FixedUpdate()
            {
                visitor.body.velocity = visitor.isPaused ? Vector3.zero : new Vector3(directionFactor * MoveSpeed, 0, 0);
            }

            void OnKitchenLeft()
            {
                // Back to idle before the event, so listeners see a finished visitor.
                visitor.State = new IdleState(visitor);

                if (visitor.OnVisitorLeftKitchen != null)
                {
                    visitor.OnVisitorLeftKitchen(visitor);
                }
            }
        }
        #endregion LeaveKitchenState

        #region ForceLeaveKitchenState
        
        private class ForceLeaveKitchenState : VisitorState
        {
            private float directionFactor;

            public ForceLeaveKitchenState(Visitor visitor) : base(visitor)
            {
                directionFactor = UnityEngine.Random.value > 0.5f ? 1 : -1;

                if (visitor.spawnPoint != null)
                {
                    visitor.spawnPoint.HideOrderBubble();
                    visitor.spawnPoint.free = true;
                }
                
                visitor.spawnPoint = null;
                visitor.animator.SortingOrder = -5;

                // The leaving animation matches whether the order was completed.
                if (visitor.order.isCompleted)
                {
                    visitor.animator.PlayHappyLeavingAnimation();
                }
                else
                {
                    visitor.animator.PlayAngryLeavingAnimation();
                }
            }

            public override void Update()
            {}

            public override void FixedUpdate()
            {
                // Walks off regardless of pause.
                visitor.body.velocity = new Vector3(directionFactor * MoveSpeed, 0, 0);
            }
        }

        #endregion ForceLeaveKitchenState
        #endregion State Machine Class Implementations
    }
}
