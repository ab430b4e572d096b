/*
 * Builds a graph of VisitorAnimationTrack nodes for a visitor's moods. Each Set method creates one
 * or more tracks from animation names on the shared animator, and tracks whose Set method was
 * never called stay null. BuildRootTrack then links the tracks by VisitorAnimationSet keys,
 * skipping any link whose source or target is null, and returns the happy-moving track as the
 * entry node. The Set methods must run before BuildRootTrack. BuildRootTrack can run only once per
 * builder, because AddTransition throws on a key that was already added.
 */
using System;
using UnityEngine;

namespace Game.Kitchen.Visitors.Animations {
        public class VisitorAnimationRootTrackBuilder {
                private VisitorAnimationTrack happyMovingTrack;
                private VisitorAnimationTrack leaveKitchenAngryTrack;

                private VisitorAnimationTrack happyTrack;
                private VisitorAnimationTrack warriedTrack;
                private VisitorAnimationTrack warriedAfterThanksTrack;

                private VisitorAnimationTrack angryTrack;

                private VisitorAnimationTrack fromHappyThanksTrack;
                private VisitorAnimationTrack fromWarriedThanksTrack;
                private VisitorAnimationTrack fromAngryThanksTrack;
                private VisitorAnimationTrack fromHappySatisfiedTrack;
                private VisitorAnimationTrack fromWarriedSatisfiedTrack;
                private VisitorAnimationTrack fromAngrySatisfiedTrack;

                private IVisitorAnimator animator;

                public VisitorAnimationRootTrackBuilder(IVisitorAnimator animator) {
                        this.animator = animator;
                }

                public void SetHappyMoveAnimation(string animationName) {
                        // A single-name player gives this track one looping clip, with null in
                        // both neighbouring constructor slots.
                        var happyMovingPlayer = new VisitorAnimationPlayer(new[] { animationName }, animator);
                        happyMovingTrack = new VisitorAnimationTrack(new DynamicVisitorAnimation(null, happyMovingPlayer, null), "happyMovingTrack");
                }

                public void SetHappyAnimation(string mainAnimationName, string idleAnimationName, string outroAnimationName) {
                        // Names are passed in main-then-idle order. The outro is a separate
                        // TransitionAnimationPlayer in the third slot.
                        var happyLookingPlayer = new VisitorAnimationPlayer(new[] { mainAnimationName, idleAnimationName }, animator);
                        var happyOutroPlayer = new TransitionAnimationPlayer(outroAnimationName, animator, 1);
                        happyTrack = new VisitorAnimationTrack(new DynamicVisitorAnimation(null,
                                happyLookingPlayer, happyOutroPlayer), "happyTrack");
                }

                public void SetWarriedAnimation(string introAnimationName, string mainAnimationName, string idleAnimationName, string outroAnimationName) {
                        var normalPlayer = new VisitorAnimationPlayer(new[] { mainAnimationName, idleAnimationName }, animator);
                        var normalOutroPlayer =  new TransitionAnimationPlayer(outroAnimationName, animator, 1f);
                        // warriedTrack and warriedAfterThanksTrack share the same normalPlayer and
                        // normalOutroPlayer instances, so any state those players hold is shared.
                        warriedTrack = new VisitorAnimationTrack(new DynamicVisitorAnimation(null,
                                normalPlayer, normalOutroPlayer), "warriedTrack");

                        var fromThanksIntroPlayer = new TransitionAnimationPlayer(introAnimationName, animator, 1f);
                        // Differs from warriedTrack by carrying the intro player in the first
                        // slot, where warriedTrack has null, and by using the four-argument form
                        // with a null callback.
                        warriedAfterThanksTrack = new VisitorAnimationTrack(new DynamicVisitorAnimation(fromThanksIntroPlayer,
                                normalPlayer, normalOutroPlayer, null), "warriedAfterThanksTrack");
                }

                public void SetAngryAnimation(string mainAnimationName, string idleAnimationName) {
                        var angryPlayer = new VisitorAnimationPlayer(new[] { mainAnimationName, idleAnimationName }, animator);
                        angryTrack = new VisitorAnimationTrack(new DynamicVisitorAnimation(null,
                                angryPlayer, null), "angryTrack");
                }

                public void SetAngryMoveAnimation(string animationName) {
                        var angryLeavingPlayer = new VisitorAnimationPlayer(new[] { animationName }, animator);
                        leaveKitchenAngryTrack = new VisitorAnimationTrack(new DynamicVisitorAnimation(null,
                                angryLeavingPlayer, null), "leaveKitchenAngryTrack");
                }

                /// <summary>
                /// OnFinishedCallback is attached to all three thanks tracks. Each track gets its
                /// own AnimationQuickFinishPlayer, but the warried and angry variants reuse
                /// fromHappyThanksPlayer as their second player.
                /// </summary>
                public void SetThanksAnimation(string animationName, string fromWarriedAnimationName, string fromAngryAnimationName, Action OnFinishedCallback) {
                        var fromHappyInterruptionPlayer = new AnimationQuickFinishPlayer(animator);
                        var fromHappyThanksPlayer = new VisitorAnimationPlayer(new[] { animationName }, animator);
                        // The happy variant is a plain DynamicVisitorAnimation with the
                        // quick-finish player first, with no interruption wrapper.
                        fromHappyThanksTrack = new VisitorAnimationTrack(new DynamicVisitorAnimation(fromHappyInterruptionPlayer,
                                fromHappyThanksPlayer, null, OnFinishedCallback), "fromHappyThanksTrack");

                        var fromWarriedInterruptionPlayer = new AnimationQuickFinishPlayer(animator);
                        var fromWarriedThanksPlayer = new TransitionAnimationPlayer(fromWarriedAnimationName, animator, 3f);
                        // The warried and angry variants wrap an inner animation with
                        // DynamicVisitorAnimationWithInterruption. The inner animation starts with
                        // their own transition clip and then continues with the shared happy
                        // thanks player.
                        fromWarriedThanksTrack = new VisitorAnimationTrack(
                                new DynamicVisitorAnimationWithInterruption(fromWarriedInterruptionPlayer,
                                        new DynamicVisitorAnimation(fromWarriedThanksPlayer, fromHappyThanksPlayer,
                                                null, OnFinishedCallback)), "fromWarriedThanksTrack");

                        var fromAngryInterruptionPlayer = new AnimationQuickFinishPlayer(animator);
                        var fromAngryThanksPlayer = new TransitionAnimationPlayer(fromAngryAnimationName, animator, 3f);
                        fromAngryThanksTrack = new VisitorAnimationTrack(
                                new DynamicVisitorAnimationWithInterruption(fromAngryInterruptionPlayer,
                                        new DynamicVisitorAnimation(fromAngryThanksPlayer, fromHappyThanksPlayer,
                                                null, OnFinishedCallback)), "fromAngryThanksTrack");
                }

                /// <summary>
                /// Mirrors SetThanksAnimation for the satisfied mood. The same callback goes on all
                /// three tracks, and fromHappySatisfiedPlayer is reused by the warried and angry
                /// variants.
                /// </summary>
                public void SetSatisfiedAnimation(string animationName, string fromWarriedAnimationName, string fromAngryAnimationName, Action OnFinishedCallback) {
                        var fromHappyInterruptionPlayer = new AnimationQuickFinishPlayer(animator);
                        var fromHappySatisfiedPlayer = new VisitorAnimationPlayer(new[] { animationName }, animator);

                        fromHappySatisfiedTrack = new VisitorAnimationTrack(new DynamicVisitorAnimation(fromHappyInterruptionPlayer,
                                fromHappySatisfiedPlayer, null, OnFinishedCallback), "fromHappySatisfiedTrack");

                        var fromWarriedInterruptionPlayer = new AnimationQuickFinishPlayer(animator);
                        var fromWarriedSatisfiedPlayer = new TransitionAnimationPlayer(fromWarriedAnimationName, animator, 3f);
                        fromWarriedSatisfiedTrack = new VisitorAnimationTrack(
                                new DynamicVisitorAnimationWithInterruption(fromWarriedInterruptionPlayer,
                                        new DynamicVisitorAnimation(fromWarriedSatisfiedPlayer, fromHappySatisfiedPlayer,
                                                null, OnFinishedCallback)), "fromWarriedSatisfiedTrack");

                        var fromAngryInterruptionPlayer = new AnimationQuickFinishPlayer(animator);
                        var fromAngrySatisfiedPlayer = new TransitionAnimationPlayer(fromAngryAnimationName, animator, 3f);
                        fromAngrySatisfiedTrack = new VisitorAnimationTrack(
                                new DynamicVisitorAnimationWithInterruption(fromAngryInterruptionPlayer,
                                        new DynamicVisitorAnimation(fromAngrySatisfiedPlayer, fromHappySatisfiedPlayer,
                                                null, OnFinishedCallback)), "fromAngrySatisfiedTrack");
                }

                /// <summary>
                /// The order of these steps does not matter because every track already exists and
                /// each step only adds edges. The result is null if SetHappyMoveAnimation was never
                /// called.
                /// </summary>
                public VisitorAnimationTrack BuildRootTrack() {
                        BuildEnterKitchenTrack();

                        BuildHappyTrack();
                        BuildHappyThanksTrack();
                        BuildHappySatisfiedTrack();

                        BuildWarriedTrack();
                        BuildWarriedThanksTrack();
                        BuildWarriedSatisfiedTrack();

                        BuildAngryTrack();
                        BuildAngryThanksTrack();
                        BuildAngrySatisfiedTrack();

                        return happyMovingTrack;
                }

                /// <summary>
                /// This is public, and BuildRootTrack calls it as well. Calling it separately and
                /// then calling BuildRootTrack adds the Happy key twice, which throws.
                /// </summary>
                public void BuildEnterKitchenTrack() {
                        if (happyMovingTrack != null && happyTrack != null) {
                                happyMovingTrack.AddTransition(VisitorAnimationSet.Happy, happyTrack);
                        }
                }

                /// <summary>
                /// From happy, the visitor can move to warried, thanks or satisfied, but there is
                /// no direct edge to angry.
                /// </summary>
                private void BuildHappyTrack() {
                        if (happyTrack != null) {
                                if (warriedTrack != null) { happyTrack.AddTransition(VisitorAnimationSet.Warried, warriedTrack); }

                                if (fromHappyThanksTrack != null) {
                                        happyTrack.AddTransition(VisitorAnimationSet.Thanks, fromHappyThanksTrack);
                                }

                                if (fromHappySatisfiedTrack != null) {
                                        happyTrack.AddTransition(VisitorAnimationSet.Satisfied, fromHappySatisfiedTrack);
                                }
                        }
                }

                /// <summary>
                /// After happy thanks, the visitor either returns to happy or goes on to the happy
                /// satisfied track.
                /// </summary>
                private void BuildHappyThanksTrack() {
                        if (fromHappyThanksTrack != null) {
                                if (happyTrack != null) { fromHappyThanksTrack.AddTransition(VisitorAnimationSet.Happy, happyTrack); }

                                if (fromHappySatisfiedTrack != null) {
                                        fromHappyThanksTrack.AddTransition(VisitorAnimationSet.Satisfied, fromHappySatisfiedTrack);
                                }
                        }
                }

                private void BuildHappySatisfiedTrack() {
                        // Every satisfied track leads through Leaving back to happyMovingTrack,
                        // the same node returned as the root, which makes the graph a loop.
                        if (fromHappySatisfiedTrack != null && happyMovingTrack != null) {
                                fromHappySatisfiedTrack.AddTransition(VisitorAnimationSet.Leaving, happyMovingTrack);
                        }
                }

                private void BuildWarriedTrack() {
                        if (warriedTrack != null) {
                                // Warried has four edges: angry, its own thanks and satisfied
                                // variants, and back to happy.
                                if (angryTrack != null) { warriedTrack.AddTransition(VisitorAnimationSet.Angry, angryTrack); }

                                if (fromWarriedThanksTrack != null) {
                                        warriedTrack.AddTransition(VisitorAnimationSet.Thanks, fromWarriedThanksTrack);
                                }

                                if (fromWarriedSatisfiedTrack != null) {
                                        warriedTrack.AddTransition(VisitorAnimationSet.Satisfied, fromWarriedSatisfiedTrack);
                                }

                                if (happyTrack != null) { warriedTrack.AddTransition(VisitorAnimationSet.Happy, happyTrack); }
                        }

                        // The after-thanks copy has the same edges as warriedTrack except Happy.
                        // It is reached only from fromAngryThanksTrack through Warried.
                        if(warriedAfterThanksTrack != null) {
                                if (angryTrack != null) {
                                        warriedAfterThanksTrack.AddTransition(VisitorAnimationSet.Angry, angryTrack);
                                }

                                if (fromWarriedThanksTrack != null) {
                                        warriedAfterThanksTrack.AddTransition(VisitorAnimationSet.Thanks, fromWarriedThanksTrack);
                                }

                                if (fromWarriedSatisfiedTrack != null) {
                                        warriedAfterThanksTrack.AddTransition(VisitorAnimationSet.Satisfied, fromWarriedSatisfiedTrack);
                                }
                        }
                }

                private void BuildWarriedThanksTrack() {
                        if (fromWarriedThanksTrack != null) {
                                if (happyTrack != null) {
                                        fromWarriedThanksTrack.AddTransition(VisitorAnimationSet.Happy, happyTrack);
                                }

                                // Satisfied after warried thanks goes to the happy satisfied
                                // track, not fromWarriedSatisfiedTrack.
                                if (fromHappySatisfiedTrack != null) {
                                        fromWarriedThanksTrack.AddTransition(VisitorAnimationSet.Satisfied, fromHappySatisfiedTrack);
                                }
                        }
                }

                private void BuildWarriedSatisfiedTrack() {
                        // Reached only from warried through Satisfied, and ends in the same
                        // Leaving edge as the other satisfied tracks.
                        if (fromWarriedSatisfiedTrack != null && happyMovingTrack != null) {
                                fromWarriedSatisfiedTrack.AddTransition(VisitorAnimationSet.Leaving, happyMovingTrack);
                        }
                }

                private void BuildAngryTrack() {
                        if (angryTrack != null) {
                                // Angry is the only track with an AngryLeaving edge.
                                if (leaveKitchenAngryTrack != null) { angryTrack.AddTransition(VisitorAnimationSet.AngryLeaving, leaveKitchenAngryTrack); }

                                if (fromAngryThanksTrack != null) {
                                        angryTrack.AddTransition(VisitorAnimationSet.Thanks, fromAngryThanksTrack);
                                }

                                if (fromAngrySatisfiedTrack != null) {
                                        angryTrack.AddTransition(VisitorAnimationSet.Satisfied, fromAngrySatisfiedTrack);
                                }

                                if (happyTrack != null) { angryTrack.AddTransition(VisitorAnimationSet.Happy, happyTrack); }

                                // Here Warried goes to warriedTrack, while fromAngryThanksTrack
                                // maps Warried to warriedAfterThanksTrack.
                                if (warriedTrack != null) { angryTrack.AddTransition(VisitorAnimationSet.Warried, warriedTrack); }
                        }
                }

                private void BuildAngryThanksTrack() {
                        if (fromAngryThanksTrack != null) {
                                // After angry thanks, the visitor can return to happy, drop to the
                                // after-thanks warried track, or become satisfied through the
                                // happy satisfied track.
                                if (happyTrack != null) { fromAngryThanksTrack.AddTransition(VisitorAnimationSet.Happy, happyTrack); }
                                if (warriedAfterThanksTrack != null) { fromAngryThanksTrack.AddTransition(VisitorAnimationSet.Warried, warriedAfterThanksTrack); }
                                if (fromHappySatisfiedTrack != null) {
                                        fromAngryThanksTrack.AddTransition(VisitorAnimationSet.Satisfied, fromHappySatisfiedTrack);
                                }
                        }
                }

                private void BuildAngrySatisfiedTrack() {
                        // Reached from angry through Satisfied; leaving returns to the root moving
                        // track.
                        if (fromAngrySatisfiedTrack != null && happyMovingTrack != null) {
                                fromAngrySatisfiedTrack.AddTransition(VisitorAnimationSet.Leaving, happyMovingTrack);
                        }
                }
        }
}
