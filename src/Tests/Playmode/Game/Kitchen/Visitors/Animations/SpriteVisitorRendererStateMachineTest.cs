/*
 * Play-mode tests for the SpriteVisitorRendererStateMachine component, which shows a visitor's
 * mood as a sprite on a SpriteRenderer. Each test builds a fresh machine through GetMachine, waits
 * one frame so Awake has run, calls one Play method and then checks the renderer's sprite, its
 * sorting order or the timing of a finished event. The timed tests use NSubstitute Action mocks on
 * OnThanksAnimationFinished and OnSatisfiedAnimationFinished. They fix the rule that an event
 * fires about two seconds after the first play, never after an interruption, and once per run even
 * when play is called again.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Game.Kitchen.Visitors.Animations;
using NSubstitute;
using NUnit.Framework;
using UnityEngine;
using UnityEngine.TestTools;
using Object = UnityEngine.Object;

namespace Tests.Playmode.Game.Kitchen.Visitors.Animations
{
    [Category("Sprite Visitor Renderer State Machine Test")]
    public class SpriteVisitorRendererStateMachineTest
    {
        /// <summary>
        /// Builds a machine on a new GameObject and gives every sprite field its own distinct 1x1
        /// sprite, so an assertion on the renderer's sprite can tell which field was used.
        /// </summary>
        private SpriteVisitorRendererStateMachine GetMachine()
        {
            var gameObject = new GameObject();
            // The object is switched off before AddComponent so the component's Awake waits until
            // every sprite field below is set; Awake runs on an active object as soon as the
            // component is added.
            gameObject.SetActive(false);
            var machine = gameObject.AddComponent<SpriteVisitorRendererStateMachine>();
            // A zero Rect is enough here, since the tests only compare sprite references and never
            // draw them.
            machine.enterKitchenSprite = Sprite.Create(new Texture2D(1, 1), Rect.zero, Vector2.zero);
            machine.happySprite = Sprite.Create(new Texture2D(1, 1), Rect.zero, Vector2.zero);
            machine.warriedSprite = Sprite.Create(new Texture2D(1, 1), Rect.zero, Vector2.zero);
            machine.angrySprite = Sprite.Create(new Texture2D(1, 1), Rect.zero, Vector2.zero);
            machine.thanksSprite = Sprite.Create(new Texture2D(1, 1), Rect.zero, Vector2.zero);
            machine.satisfiedSprite = Sprite.Create(new Texture2D(1, 1), Rect.zero, Vector2.zero);
            // Activating the object is what runs Awake, now with all sprites in place.
            gameObject.SetActive(true);
            return machine;
        }

        [UnityTest]
        public IEnumerator Awake_AddsComponentSpriteRenderer()
        {
            var machine = GetMachine();

            // One frame passes so Awake and Start have both run before the renderer is checked.
            yield return null;

            Assert.IsTrue(machine.GetComponent<SpriteRenderer>() != null);

            Object.Destroy(machine.gameObject);
        }

        [UnityTest]
        public IEnumerator Awake_PutSpriteRendererToVisitorsLayer()
        {
            var machine = GetMachine();

            yield return null;

            // The renderer must sit on the sorting layer named Visitors, so that layer has to
            // exist in the project settings or this check fails.
            Assert.AreEqual("Visitors", machine.GetComponent<SpriteRenderer>().sortingLayerName);

            Object.Destroy(machine.gameObject);
        }

        [UnityTest]
        public IEnumerator PlayEnterAnimation_ChangesRendererSprite()
        {
            var machine = GetMachine();
            yield return null;

            // A random integer is passed so the assertion holds for any argument, which shows the
            // sprite does not depend on it.
            machine.PlayEnterAnimation(UnityEngine.Random.Range(int.MinValue, int.MaxValue));

            var rendererComponent = machine.GetComponent<SpriteRenderer>();

            Assert.AreEqual(machine.enterKitchenSprite, rendererComponent.sprite);

            Object.Destroy(machine);
        }

        [UnityTest]
        public IEnumerator PlayEnterAnimation_ChangesRendererSortingOrder()
        {
            var machine = GetMachine();
            yield return null;

            machine.PlayEnterAnimation(UnityEngine.Random.Range(int.MinValue, int.MaxValue));

            var rendererComponent = machine.GetComponent<SpriteRenderer>();

            // Entering puts the renderer at sorting order -1, as both leaving animations do below,
            // while the in-kitchen reactions use 1.
            Assert.AreEqual(-1, rendererComponent.sortingOrder);

            Object.Destroy(machine);
        }

        [UnityTest]
        public IEnumerator PlayHappyAnimation_ChangesRendererSprite()
        {
            var machine = GetMachine();
            yield return null;

            machine.PlayHappyAnimation(UnityEngine.Random.Range(int.MinValue, int.MaxValue));

            var rendererComponent = machine.GetComponent<SpriteRenderer>();

            Assert.AreEqual(machine.happySprite, rendererComponent.sprite);

            Object.Destroy(machine);
        }

        [UnityTest]
        public IEnumerator PlayHappyAnimation_ChangesRendererSortingOrder()
        {
            var machine = GetMachine();
            yield return null;

            machine.PlayHappyAnimation(UnityEngine.Random.Range(int.MinValue, int.MaxValue));

            var rendererComponent = machine.GetComponent<SpriteRenderer>();

            // Happy, worried, angry, thanks and satisfied all use sorting order 1.
            Assert.AreEqual(1, rendererComponent.sortingOrder);

            Object.Destroy(machine);
        }

        [UnityTest]
        public IEnumerator PlayWarriedAnimation_ChangesRendererSprite()
        {
            var machine = GetMachine();
            yield return null;

            machine.PlayWarriedAnimation(UnityEngine.Random.Range(int.MinValue, int.MaxValue));

            var rendererComponent = machine.GetComponent<SpriteRenderer>();

            Assert.AreEqual(machine.warriedSprite, rendererComponent.sprite);

            Object.Destroy(machine);
        }

        [UnityTest]
        public IEnumerator PlayWarriedAnimation_ChangesRendererSortingOrder()
        {
            var machine = GetMachine();
            yield return null;

            machine.PlayWarriedAnimation(UnityEngine.Random.Range(int.MinValue, int.MaxValue));

            var rendererComponent = machine.GetComponent<SpriteRenderer>();

            Assert.AreEqual(1, rendererComponent.sortingOrder);

            Object.Destroy(machine);
        }

        [UnityTest]
        public IEnumerator PlayAngryAnimation_ChangesRendererSprite()
        {
            var machine = GetMachine();
            yield return null;

            machine.PlayAngryAnimation(UnityEngine.Random.Range(int.MinValue, int.MaxValue));

            var rendererComponent = machine.GetComponent<SpriteRenderer>();

            Assert.AreEqual(machine.angrySprite, rendererComponent.sprite);

            Object.Destroy(machine);
        }

        [UnityTest]
        public IEnumerator PlayAngryAnimation_ChangesRendererSortingOrder()
        {
            var machine = GetMachine();
            yield return null;

            machine.PlayAngryAnimation(UnityEngine.Random.Range(int.MinValue, int.MaxValue));

            var rendererComponent = machine.GetComponent<SpriteRenderer>();

            Assert.AreEqual(1, rendererComponent.sortingOrder);

            Object.Destroy(machine);
        }

        [UnityTest]
        public IEnumerator PlayAngryLeavingAnimation_ChangesRendererSprite()
        {
            var machine = GetMachine();
            yield return null;

            machine.PlayAngryLeavingAnimation();

            var rendererComponent = machine.GetComponent<SpriteRenderer>();

            // Leaving angrily reuses the angry sprite and only changes the order to -1.
            Assert.AreEqual(machine.angrySprite, rendererComponent.sprite);

            Object.Destroy(machine);
        }

        [UnityTest]
        public IEnumerator PlayAngryLeavingAnimation_ChangesRendererSortingOrder()
        {
            var machine = GetMachine();
            yield return null;

            machine.PlayAngryLeavingAnimation();

            var rendererComponent = machine.GetComponent<SpriteRenderer>();

            Assert.AreEqual(-1, rendererComponent.sortingOrder);

            Object.Destroy(machine);
        }

        [UnityTest]
        public IEnumerator PlayHappyLeavingAnimation_ChangesRendererSprite()
        {
            var machine = GetMachine();
            yield return null;

            machine.PlayHappyLeavingAnimation();

            var rendererComponent = machine.GetComponent<SpriteRenderer>();

            // Leaving happily shows the same sprite as entering the kitchen, not the happy sprite.
            Assert.AreEqual(machine.enterKitchenSprite, rendererComponent.sprite);

            Object.Destroy(machine);
        }

        [UnityTest]
        public IEnumerator PlayHappyLeavingAnimation_ChangesRendererSortingOrder()
        {
            var machine = GetMachine();
            yield return null;

            machine.PlayHappyLeavingAnimation();

            var rendererComponent = machine.GetComponent<SpriteRenderer>();

            Assert.AreEqual(-1, rendererComponent.sortingOrder);

            Object.Destroy(machine);
        }

        [UnityTest]
        public IEnumerator PlayThanksAnimation_ChangesRendererSprite()
        {
            var machine = GetMachine();
            yield return null;

            machine.PlayThanksAnimation();

            var rendererComponent = machine.GetComponent<SpriteRenderer>();

            Assert.AreEqual(machine.thanksSprite, rendererComponent.sprite);

            Object.Destroy(machine);
        }

        [UnityTest]
        public IEnumerator PlayThanksAnimation_ChangesRendererSortingOrder()
        {
            var machine = GetMachine();
            yield return null;

            machine.PlayThanksAnimation();

            var rendererComponent = machine.GetComponent<SpriteRenderer>();

            Assert.AreEqual(1, rendererComponent.sortingOrder);

            Object.Destroy(machine);
        }

        /// <summary>
        /// The machine must raise OnThanksAnimationFinished about two seconds after
        /// PlayThanksAnimation is called.
        /// </summary>
        [UnityTest]
        public IEnumerator PlayThanksAnimation_RaisesAnimationFinishedEventInTwoSeconds()
        {
            var machine = GetMachine();
            // An NSubstitute mock of Action records each invocation, so Received and DidNotReceive
            // can check whether the event fired.
            var onThanksAnimationFinished = Substitute.For<Action>();
            // The mock is subscribed before the first frame so no invocation can be missed.
            machine.OnThanksAnimationFinished += onThanksAnimationFinished;
            yield return null;

            machine.PlayThanksAnimation();

            // The extra 0.05 s covers frame timing, because WaitForSeconds ends on the first frame
            // after the delay.
            yield return new WaitForSeconds(2.05f);

            onThanksAnimationFinished.Received().Invoke();

            Object.Destroy(machine);
        }

        [UnityTest]
        public IEnumerator PlayThanksAnimation_Interrupted_DoesNotRaiseAnimationFinishedEvent()
        {
            var machine = GetMachine();
            var onThanksAnimationFinished = Substitute.For<Action>();
            machine.OnThanksAnimationFinished += onThanksAnimationFinished;
            yield return null;

            machine.PlayThanksAnimation();
            // Calling another Play method right after thanks interrupts it, so its pending finish
            // must be dropped.
            machine.PlayHappyAnimation(3);

            yield return new WaitForSeconds(2.05f);

            onThanksAnimationFinished.DidNotReceive().Invoke();

            Object.Destroy(machine);
        }

        [UnityTest]
        public IEnumerator PlayThanksAnimation_Interrupted_CanBePlayedAgain()
        {
            var machine = GetMachine();
            var onThanksAnimationFinished = Substitute.For<Action>();
            machine.OnThanksAnimationFinished += onThanksAnimationFinished;
            yield return null;
            machine.PlayThanksAnimation();
            machine.PlayHappyAnimation(3);
            // Waiting one second after the interruption leaves time for any leftover timer to show
            // up before thanks is played again.
            yield return new WaitForSeconds(1f);

            // The check at about 3.05 s counts only this second play, which must raise the event
            // despite the earlier interruption.
            machine.PlayThanksAnimation();

            yield return new WaitForSeconds(2.05f);

            onThanksAnimationFinished.Received().Invoke();

            Object.Destroy(machine);
        }

        /// <summary>
        /// Plays run at 0, 0.5 and 1.0 s. The event must arrive by 2.05 s, so later calls do not
        /// restart the first play's timer, which would have pushed it to 3.0 s.
        /// </summary>
        [UnityTest]
        public IEnumerator PlayThanksAnimation_PlaySeveralTimes_RaiseAnimationFinishedEventOnlyOnceForFirstPlay()
        {
            var machine = GetMachine();
            var onThanksAnimationFinished = Substitute.For<Action>();
            machine.OnThanksAnimationFinished += onThanksAnimationFinished;
            yield return null;

            machine.PlayThanksAnimation();
            yield return new WaitForSeconds(0.5f);
            machine.PlayThanksAnimation();
            yield return new WaitForSeconds(0.5f);
            machine.PlayThanksAnimation();
            yield return new WaitForSeconds(0.5f);
            // The two waits together complete 2.05 s after the first play.
            yield return new WaitForSeconds(0.55f);

            onThanksAnimationFinished.Received().Invoke();

            // Clearing the recorded calls lets the next check see only what happens after this
            // point.
            onThanksAnimationFinished.ClearReceivedCalls();
            // By 2.55 s a timer started by the call at 0.5 s would have fired at 2.5 s, so a
            // silent mock shows the repeat calls started no timer of their own.
            yield return new WaitForSeconds(0.5f);
            onThanksAnimationFinished.DidNotReceive().Invoke();

            Object.Destroy(machine);
        }

        [UnityTest]
        public IEnumerator PlayThanksAnimation_Finished_CanBePlayedAgain()
        {
            var machine = GetMachine();
            var onThanksAnimationFinished = Substitute.For<Action>();
            machine.OnThanksAnimationFinished += onThanksAnimationFinished;
            yield return null;

            machine.PlayThanksAnimation();
            yield return new WaitForSeconds(2.05f);

            // Clearing the calls ensures the final assertion counts only the second play, proving
            // a finished animation leaves the machine ready to run again.
            onThanksAnimationFinished.ClearReceivedCalls();
            machine.PlayThanksAnimation();
            yield return new WaitForSeconds(2.05f);
            onThanksAnimationFinished.Received().Invoke();

            Object.Destroy(machine);
        }

        [UnityTest]
        public IEnumerator PlaySatisfiedAnimation_ChangesRendererSprite()
        {
            var machine = GetMachine();
            yield return null;

            machine.PlaySatisfiedAnimation();

            var rendererComponent = machine.GetComponent<SpriteRenderer>();

            Assert.AreEqual(machine.satisfiedSprite, rendererComponent.sprite);

            Object.Destroy(machine);
        }

        [UnityTest]
        public IEnumerator PlaySatisfiedAnimation_ChangesRendererSortingOrder()
        {
            var machine = GetMachine();
            yield return null;

            machine.PlaySatisfiedAnimation();

            var rendererComponent = machine.GetComponent<SpriteRenderer>();

            Assert.AreEqual(1, rendererComponent.sortingOrder);

            Object.Destroy(machine);
        }

        /// <summary>
        /// The satisfied tests repeat the thanks timing rules against OnSatisfiedAnimationFinished.
        /// </summary>
        [UnityTest]
        public IEnumerator PlaySatisfiedAnimation_RaisesAnimationFinishedEventInTwoSeconds()
        {
            var machine = GetMachine();
            var onSatisfiedAnimationFinished = Substitute.For<Action>();
            machine.OnSatisfiedAnimationFinished += onSatisfiedAnimationFinished;
            yield return null;

            machine.PlaySatisfiedAnimation();

            yield return new WaitForSeconds(2.05f);

            onSatisfiedAnimationFinished.Received().Invoke();

            Object.Destroy(machine);
        }

        [UnityTest]
        public IEnumerator PlaySatisfiedAnimation_Interrupted_DoesNotRaiseAnimationFinishedEvent()
        {
            var machine = GetMachine();
            var onSatisfiedAnimationFinished = Substitute.For<Action>();
            machine.OnSatisfiedAnimationFinished += onSatisfiedAnimationFinished;
            yield return null;

            machine.PlaySatisfiedAnimation();
            // Here the worried animation does the interrupting, so any other Play method must
            // cancel the pending finish.
            machine.PlayWarriedAnimation(3);

            yield return new WaitForSeconds(2.05f);

            onSatisfiedAnimationFinished.DidNotReceive().Invoke();

            Object.Destroy(machine);
        }

        [UnityTest]
        public IEnumerator PlaySatisfiedAnimation_Interrupted_CanBePlayedAgain()
        {
            var machine = GetMachine();
            var onSatisfiedAnimationFinished = Substitute.For<Action>();
            machine.OnSatisfiedAnimationFinished += onSatisfiedAnimationFinished;
            yield return null;
            machine.PlaySatisfiedAnimation();
            machine.PlayHappyAnimation(3);
            yield return new WaitForSeconds(1f);

            // The check at about 3.05 s counts only this replay after the earlier interruption.
            machine.PlaySatisfiedAnimation();

            yield return new WaitForSeconds(2.05f);

            onSatisfiedAnimationFinished.Received().Invoke();

            Object.Destroy(machine);
        }

        [UnityTest]
        public IEnumerator PlaySatisfiedAnimation_PlaySeveralTimes_RaiseAnimationFinishedEventOnlyOnceForFirstPlay()
        {
            var machine = GetMachine();
            var onSatisfiedAnimationFinished = Substitute.For<Action>();
            machine.OnSatisfiedAnimationFinished += onSatisfiedAnimationFinished;
            yield return null;

            // Plays run at 0, 0.5 and 1.0 s, as in the thanks case. The event must be raised by
            // 2.05 s, and nothing more may follow by 2.55 s.
            machine.PlaySatisfiedAnimation();
            yield return new WaitForSeconds(0.5f);
            machine.PlaySatisfiedAnimation();
            yield return new WaitForSeconds(0.5f);
            machine.PlaySatisfiedAnimation();
            yield return new WaitForSeconds(0.5f);
            yield return new WaitForSeconds(0.55f);

            onSatisfiedAnimationFinished.Received().Invoke();

            onSatisfiedAnimationFinished.ClearReceivedCalls();
            yield return new WaitForSeconds(0.5f);
            onSatisfiedAnimationFinished.DidNotReceive().Invoke();

            Object.Destroy(machine);
        }

        [UnityTest]
        public IEnumerator PlaySatisfiedAnimation_Finished_CanBePlayedAgain()
        {
            var machine = GetMachine();
            var onSatisfiedAnimationFinished = Substitute.For<Action>();
            machine.OnSatisfiedAnimationFinished += onSatisfiedAnimationFinished;
            yield return null;

            // The first play must finish completely before the second one starts.
            machine.PlaySatisfiedAnimation();
            yield return new WaitForSeconds(2.05f);

            onSatisfiedAnimationFinished.ClearReceivedCalls();
            machine.PlaySatisfiedAnimation();
            yield return new WaitForSeconds(2.05f);
            onSatisfiedAnimationFinished.Received().Invoke();

            Object.Destroy(machine);
        }

    }
}
