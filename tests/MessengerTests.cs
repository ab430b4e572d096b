/*
 * Covers the string-keyed event bus and the pause handler. Level parts subscribe to bus events and
 * their timer stops while paused. Listeners and broadcasts of one event must agree on its argument
 * types. Broadcast modes decide whether a missing listener throws and whether a late listener
 * still hears the event. Repeated pause, resume and registration calls reach each pausable once.
 */
using System;
using System.Collections.Generic;
using Core;
using Core.Data.Levels;
using Game;
using Game.Data.Levels;
using Game.Levels;
using NSubstitute;
using NUnit.Framework;

namespace Tests
{
    public class MessengerTests : GameTest
    {
        [Test]
        public void LevelPartsHearTheBusAndStopForThePause()
        {
            // A level as InitLevel leaves it: its goal's money counter listens to the bus.
            var goal = new MoneyLevelGoal(100);
            // Set returns the object it was given, so the nested calls put the goal and an empty
            // condition list into the controller's private fields.
            var level = Set(Set(Make<LevelController>(), "levelGoal", goal), "conditions", new List<ILevelCondition>());
            var money = goal.GetMoneyCounter();
            var timer = LevelCounter.GetLevelCounter(new LevelParam<CounterType> { Type = CounterType.Timer, Parameter = 2 }, 5);
            var counterShown = false;
            Messenger.AddListener("TIME_COUNTER", () => { counterShown = true; });
            var ticks = new List<int>();
            var ended = false;

            timer.Start(level, ticks.Add, () => ended = true, false);
            // The visitor's VISITOR_PAYED notification of 7 reaches the goal's money counter over
            // the bus, and after 31 steps the timer has made one tick passing 1.
            Make<BaseGameEntity>("Visitor").Notify("VISITOR_PAYED", 7);
            Step(31);

            Assert.IsTrue(counterShown);
            Assert.AreEqual(7, money.EarnedMoney);
            Assert.AreEqual(new[] { 1 }, ticks);
            // While paused, 60 steps add no tick; after the resume the timer ticks 0 and calls its
            // end action within 40 steps.
            PauseHandler.Pause();
            Step(60);
            Assert.AreEqual(new[] { 1 }, ticks);
            PauseHandler.Resume();
            StepUntil(() => ended, 40);
            Assert.AreEqual(new[] { 1, 0 }, ticks);
        }

        [Test]
        public void ListenersAndBroadcastsMustShareTheEventsSignature()
        {
            var heard = 0;
            Messenger<int>.AddListener("VISITOR_LIKED", likes => { heard += likes; });

            // VISITOR_LIKED already has an int listener, so a string listener is rejected and a
            // string broadcast fails; only the int broadcast of 3 reaches the listener.
            Assert.Throws<ArgumentException>(() => Messenger<string>.AddListener("VISITOR_LIKED", name => { }));
            Assert.Throws<InvalidOperationException>(() => Messenger<string>.Broadcast("VISITOR_LIKED", "3"));
            Messenger<int>.Broadcast("VISITOR_LIKED", 3);
            Assert.AreEqual(3, heard);
        }

        [Test]
        public void BroadcastModes()
        {
            Assert.Throws<InvalidOperationException>(() => Messenger.Broadcast("LEVEL_STOP", MessengerMode.REQUIRE_LISTENER));
            Assert.DoesNotThrow(() => Messenger.Broadcast("LEVEL_STOP"));

            // An event sent with ALWAYS_NOTIFY reaches a listener added later that asks for it.
            Messenger.Broadcast("KITCHEN_ACTIVATED", MessengerMode.ALWAYS_NOTIFY);
            var late = 0;
            // The last argument asks for a remembered event. KITCHEN_ACTIVATED was sent with
            // ALWAYS_NOTIFY, so its listener runs at once and late becomes 1. LEVEL_STOP was sent
            // in the default mode, so its listener does not run and late stays 1, not 11.
            Messenger.AddListener("KITCHEN_ACTIVATED", () => { late++; }, true);
            Messenger.AddListener("LEVEL_STOP", () => { late += 10; }, true);
            Assert.AreEqual(1, late);
        }

        [Test]
        public void PauseAndResumeReachEachRegisteredPausableOnce()
        {
            var early = Substitute.For<IPausable>();
            var late = Substitute.For<IPausable>();
            PauseHandler.RegisterPausable(early);

            // The second Pause has no further effect. late is registered while paused, so it gets
            // OnPause once despite the duplicate registration; it is unregistered before the
            // resume, so it gets no OnResume.
            PauseHandler.Pause();
            PauseHandler.Pause();
            PauseHandler.RegisterPausable(late);
            PauseHandler.RegisterPausable(late);
            PauseHandler.UnregisterPausable(late);
            PauseHandler.Resume();
            PauseHandler.Resume();

            early.Received(1).OnPause();
            early.Received(1).OnResume();
            late.Received(1).OnPause();
            late.DidNotReceive().OnResume();
        }
    }
}
