/*
 * Drives the Spine visitor animator against a real skeleton loaded from an asset bundle in
 * streaming assets, checking animation duration, play speed, the finished event, which way an
 * interrupt plays, and pause and resume. The bundle is loaded once for the whole fixture and
 * unloaded after every test has run. Each test builds its own SkeletonAnimation through
 * GetSkeletonAnimation, wraps it in a new SpineVisitorAnimator, advances it with frame or time
 * waits, and then reads the entry on track 0. All timings assume the "go" animation lasts 2
 * seconds, as the duration test asserts.
 */
using System;
using System.Collections;
using System.IO;
using Game.Kitchen.Visitors;
using Game.Kitchen.Visitors.Animations;
using NSubstitute;
using NUnit.Framework;
using Spine;
using Spine.Unity;
using UnityEngine;
using UnityEngine.TestTools;
using Animation = Spine.Animation;
using Object = UnityEngine.Object;

namespace Tests.Playmode.Game.Kitchen.Visitors.Animations
{
    [Category("Spine Visitor Animator Test")]
    public class SpineVisitorAnimatorTest
    {
        /// <summary>
        /// Shared by every test and assigned in Setup before any test runs, so GetSkeletonAnimation
        /// throws on a null bundle if the bundle file could not be loaded.
        /// </summary>
        private AssetBundle bundle;
        
        [OneTimeSetUp]
        public void Setup()
        {
            // The path resolves under the streaming assets folder, so the "assets/visitors" bundle
            // must be present there for these play mode tests to run.
            var assetBundlePath = Path.Combine(Application.streamingAssetsPath, "assets/visitors");
            bundle = AssetBundle.LoadFromFile(assetBundlePath);
        }

        [OneTimeTearDown]
        public void TearDown()
        {
            // Passing true also unloads assets already taken from the bundle, such as the skeleton
            // data, so nothing may use them after the fixture ends.
            bundle.Unload(unloadAllLoadedObjects: true);
        }

        /// <summary>
        /// Each call makes a fresh GameObject carrying a SkeletonAnimation built from
        /// "boy_SkeletonData", so tests never share track state.
        /// </summary>
        protected SkeletonAnimation GetSkeletonAnimation()
        {
            var gameObject = new GameObject();
            var skeletonData = bundle.LoadAsset<SkeletonDataAsset>("boy_SkeletonData");
            return SkeletonRenderer.AddSpineComponent<SkeletonAnimation>(gameObject, skeletonData);
        }
        
        [Test]
        public void GetDuration_ReceivesAnimationName_ReturnsAnimationDuration()
        {
            var skeletonAnimation = GetSkeletonAnimation();
            var animator = new SpineVisitorAnimator(skeletonAnimation);

            // The "go" animation is 2 seconds long; the waits in the later tests are derived from
            // this value.
            Assert.AreEqual(2f, animator.GetDuration("go"));
        }

        [UnityTest]
        public IEnumerator Play_ReceivesAnimationNameAndTimeScale_PlaysAnimationRisingFinishedEvent()
        {
            var skeletonAnimation = GetSkeletonAnimation();
            var animator = new SpineVisitorAnimator(skeletonAnimation);
            var onFinished = Substitute.For<Action>();
            
            animator.OnAnimationFinished += onFinished;
            animator.Play("go", timeScale: 2f);

            // The one frame wait lets the skeleton update once before the track entry is
            // inspected.
            yield return null;
            var trackEntry = skeletonAnimation.state.Tracks.Items[0];

            Assert.AreEqual(2f, trackEntry.timeScale);
            Assert.AreEqual("go", trackEntry.animation.name);
            Assert.IsFalse(trackEntry.loop);

            // At time scale 2 the 2 second, non-looping animation ends after about 1 second, and
            // 1.1 seconds leaves a margin for the finished event to be raised.
            yield return new WaitForSeconds(1.1f);
            onFinished.Received().Invoke();
        }

        [UnityTest]
        public IEnumerator Interrupt_LessThenHalfOfAnimationIsPlayed_PlaysAnimationBackward()
        {
            var skeletonAnimation = GetSkeletonAnimation();
            var animator = new SpineVisitorAnimator(skeletonAnimation);
            var onFinished = Substitute.For<Action>();

            animator.OnAnimationFinished += onFinished;
            animator.Play("go", timeScale: 1f);
            
            // After 0.5 seconds a quarter of the 2 second animation has played, which is under the
            // halfway point.
            yield return new WaitForSeconds(0.5f);
            animator.Interrupt();
            
            var trackEntry = skeletonAnimation.state.Tracks.Items[0];
            // Interrupting before halfway reverses playback at double speed, so the played part is
            // undone instead of being finished forward.
            Assert.AreEqual(-2f, trackEntry.timeScale);

            yield return new WaitForSeconds(0.3f);

            // Rewinding 0.5 seconds of animation at speed 2 takes 0.25 seconds, so after 0.3
            // seconds the animation time is at or below zero and the finished event has fired.
            Assert.IsTrue(0f >= trackEntry.AnimationTime);
            onFinished.Received().Invoke();
        }
        
        [UnityTest]
        public IEnumerator Interrupt_MoreThenHalfOfAnimationIsPlayed_PlaysAnimationForwardWithDoubledSpeed()
        {
            var skeletonAnimation = GetSkeletonAnimation();
            var animator = new SpineVisitorAnimator(skeletonAnimation);

            var onFinished = Substitute.For<Action>();
            animator.OnAnimationFinished += onFinished;
            
            animator.Play("go", timeScale: 1f);
            
            yield return new WaitForSeconds(1.2f);
            animator.Interrupt();
            
            var trackEntry = skeletonAnimation.state.Tracks.Items[0];
            // At 1.2 of 2 seconds the animation is past halfway, so the interrupt keeps it going
            // forward but at double speed.
            Assert.AreEqual(2f, trackEntry.timeScale);

            yield return new WaitForSeconds(0.8f);

            // The remaining 0.8 seconds of animation take 0.4 seconds at speed 2, and because the
            // track does not loop its time stays at the 2 second end.
            Assert.AreEqual(2f, trackEntry.AnimationTime);
            onFinished.Received().Invoke();
        }

        [UnityTest]
        public IEnumerator Pause_DoesNotPlayAnimation_DoesNotThrowException()
        {
            var animation = GetSkeletonAnimation();
            var animator = new SpineVisitorAnimator(animation);
            
            yield return null;
            
            // Pause and Resume must work on an animator that has no animation playing yet.
            Assert.DoesNotThrow(() =>
            {
                animator.Pause();
            });
        }
        
        [UnityTest]
        public IEnumerator Resume_DoesNotPlayAnimation_DoesNotThrowException()
        {
            var animation = GetSkeletonAnimation();
            var animator = new SpineVisitorAnimator(animation);
            
            yield return null;
            
            Assert.DoesNotThrow(() =>
            {
                animator.Resume();
            });
        }
        
        [UnityTest]
        public IEnumerator Pause_PlayingAnimation_StopsIt()
        {
            var animation = GetSkeletonAnimation();
            var animator = new SpineVisitorAnimator(animation);
            
            animator.Play("go");
            yield return new WaitForSeconds(0.2f);
            
            animator.Pause();
            
            var trackEntry = animation.state.Tracks.Items[0];

            // Pausing sets the track's time scale to 0 rather than clearing the track.
            Assert.AreEqual(0f, trackEntry.timeScale);
        }
        
        [UnityTest]
        public IEnumerator Resume_PlayingAnimation_ContinuesIt()
        {
            var animation = GetSkeletonAnimation();
            var animator = new SpineVisitorAnimator(animation);
            
            animator.Play("go", timeScale: 2.34f);
            yield return new WaitForSeconds(0.2f);
            
            animator.Pause();
            
            yield return new WaitForSeconds(2f);
            
            animator.Resume();
            
            var trackEntry = animation.state.Tracks.Items[0];

            // Resume restores the time scale given to Play, so the animator has to keep that value
            // across the pause.
            Assert.AreEqual(2.34f, trackEntry.timeScale);
        }
        
        [UnityTest]
        public IEnumerator Pause_AlreadyPaused_DoesNothing()
        {
            var animation = GetSkeletonAnimation();
            var animator = new SpineVisitorAnimator(animation);
            
            animator.Play("go", timeScale: 1.3f);
            yield return new WaitForSeconds(0.2f);
            
            animator.Pause();
            yield return new WaitForSeconds(0.2f);
            // A second pause must not replace the kept scale with 0, or Resume would leave the
            // track stopped.
            animator.Pause();
            yield return new WaitForSeconds(0.2f);
            
            animator.Resume();
            
            var trackEntry = animation.state.Tracks.Items[0];
            Assert.AreEqual(1.3f, trackEntry.timeScale);
        }
        
        [UnityTest]
        public IEnumerator Pause_ResumeUnpausedTrack_DoesNothing()
        {
            var animation = GetSkeletonAnimation();
            var animator = new SpineVisitorAnimator(animation);
            
            animator.Play("go", timeScale: 1.3f);
            yield return new WaitForSeconds(0.2f);
            
            // Resume without a prior pause leaves the current scale untouched.
            animator.Resume();
            
            var trackEntry = animation.state.Tracks.Items[0];
            Assert.AreEqual(1.3f, trackEntry.timeScale);
        }

        [UnityTest]
        public IEnumerator Interrupt_AnimatorIsPausedAndMoreThenHalfHasBeenPlayed_DoesNotPlayAnimation()
        {
            var animation = GetSkeletonAnimation();
            var animator = new SpineVisitorAnimator(animation);

            animator.Play("go");
            yield return new WaitForSeconds(2 - 0.8f);
            
            animator.Pause();
            animator.Interrupt();

            var track = animation.state.Tracks.Items[0];
            // Interrupt while paused only records the new speed and direction; the track stays
            // stopped until Resume.
            Assert.AreEqual(0f, track.timeScale);
            
            yield return new WaitForSeconds(0.8f);
            animator.Resume();
            
            // With 1.2 of 2 seconds played, past halfway, Resume applies the forward interrupt
            // scale of 2.
            Assert.AreEqual(2f, track.timeScale);
        }
        
        [UnityTest]
        public IEnumerator Interrupt_AnimatorIsPausedAndLessThenHalfHasBeenPlayed_DoesNotPlayAnimation()
        {
            var animation = GetSkeletonAnimation();
            var animator = new SpineVisitorAnimator(animation);

            animator.Play("go");
            yield return new WaitForSeconds(0.2f);
            
            animator.Pause();
            animator.Interrupt();
            
            var track = animation.state.Tracks.Items[0];
            Assert.AreEqual(0f, track.timeScale);

            yield return new WaitForSeconds(0.8f);
            animator.Resume();
            
            // With only 0.2 seconds played, under halfway, Resume applies the backward interrupt
            // scale of -2.
            Assert.AreEqual(-2f, track.timeScale);

        }
        
        [UnityTest]
        public IEnumerator Play_AnimatorIsPaused_DoesNotPlayAnimation()
        {
            var animation = GetSkeletonAnimation();
            var animator = new SpineVisitorAnimator(animation);
            
            animator.Pause();
            
            animator.Play("go", timeScale: 1.41f);
            
            var track = animation.state.Tracks.Items[0];
            // Play while paused starts the track already stopped, and the requested 1.41 is
            // applied only on Resume.
            Assert.AreEqual(0f, track.timeScale);

            yield return new WaitForSeconds(2 - 0.8f);
            animator.Resume();
            
            Assert.AreEqual(1.41f, track.timeScale);
        }
    }
}
