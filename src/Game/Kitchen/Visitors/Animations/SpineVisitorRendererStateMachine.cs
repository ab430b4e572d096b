/*
 * Drives a visitor's Spine skeleton as a state machine of animation tracks. Awake makes sure a
 * SkeletonAnimation with the configured data asset exists, wraps it in a SpineVisitorAnimator,
 * applies fixed renderer settings, and hands the inspector animation names to a builder whose root
 * track becomes both root and currentTrack. Each public Play method stops the current track and
 * asks it, through MoveTo, for the track of the requested set. The thanks and satisfied animations
 * are one-shot: flags block repeats until the finish callbacks given to the builder clear them.
 * Pause and Resume only forward to the animator.
 */
using Spine.Unity;
using System;
using UnityEngine;
using UnityEngine.Rendering;

namespace Game.Kitchen.Visitors.Animations {
  /// <summary>
  /// Class is used to simulate visitor animator. 
  /// This class contains settings in unity inspector:
  /// - in which you could specify an animator which should be used;
  /// - in which you could specify the animations names to use in the scope of current visitor;
  /// </summary>
  public class SpineVisitorRendererStateMachine : MonoBehaviour, IVisitorRendererStateMachine {
    #region SORTING_ORDER
    /// <summary>
    /// skeletonRenderer is assigned in SetRenderSettings, so this setter can be used only after
    /// Awake or Reset has run.
    /// </summary>
    public int SortingOrder {
      set {
        skeletonRenderer.sortingOrder = value;
      }
    }
    #endregion

    #region SETTINGS
    [Header("Animator settings")]

    [Tooltip("Specifies animations which can be played to show visitors states.")]
    public SkeletonDataAsset skeletonData;


    /// <summary>
    /// Each name field below is a Spine animation picked from skeletonData in the inspector; the
    /// defaults are used when nothing else is chosen.
    /// </summary>
    [Header("Moving animations.")]
    [SpineAnimation(dataField = "skeletonData")]
    [Tooltip("Specifies the animation name which should be played when a visitor is entering a kitchen.")]
    public string enterAnimationName = "Walk";

    [SpineAnimation(dataField = "skeletonData")]
    [Tooltip("Speicfies the animation name which should be played when a visitor is leaving a kitchen in an agry state.")]
    public string angryLeavingAnimationName = "WalkAngry";

    [Header("Waiting green animations.")]
    [SpineAnimation(dataField = "skeletonData")]
    [Tooltip("Specifies the animation name which should be played when a visitor is waiting for his order in a happy mood.")]
    public string happyMoodAnimationName = "HappyAction";

    [SpineAnimation(dataField = "skeletonData")]
    [Tooltip("Specifies the animation name which should be simulate an idle when a visitor is waiting for his order in a happy mood.")]
    public string happyMoodIdleAnimationName = "HappyIdle";

    [SpineAnimation(dataField = "skeletonData")]
    [Tooltip("Specifies the animation name which is used to switch visitor emotions from happy to warried state.")]
    public string happyMoodOutroAnimationName = "HappyToWarried";


    [Header("Waiting yellow animations.")]
    [SpineAnimation(dataField = "skeletonData")]
    [Tooltip("Specifies the animation name which should be played when a visitor is waiting for his order in a warried mood.")]
    public string warriedAnimationName = "WarriedAction";

    [SpineAnimation(dataField = "skeletonData")]
    [Tooltip("Specifies the animation name which should be simulate an idle when a visitor is waiting for his order in a warried mood.")]
    public string warriedIdleAnimationName = "WarriedIdle";

    [SpineAnimation(dataField = "skeletonData")]
    [Tooltip("Specifies the animation name which is used to switch visitor emotions from warried to angry state.")]
    public string warriedOutroAnimationName = "WarriedToAngry";

    
    [Header("Waiting red animations.")]
    [SpineAnimation(dataField = "skeletonData")]
    [Tooltip("Specifies the animation name which should be played when a visitor is waiting for his order in an angry mood.")]
    public string angryAnimationName = "AngryAction";

    [SpineAnimation(dataField = "skeletonData")]
    [Tooltip("Specifies the animation name which should be simulate an idle when a visitor is waiting for his order in an angry mood.")]
    public string angryIdleAnimationName = "AngryIdle";


    [Header("Thanks animations")]
    [SpineAnimation(dataField = "skeletonData")]
    [Tooltip("Specifies the animation name which should be played when a visitor thanks for a received order item.")]
    public string thanksAnimationName = "Thanks";

    [SpineAnimation(dataField = "skeletonData")]
    [Tooltip("Specifies the animation name which should be played before the thanks animation when visitor is in a warried mood.")]
    public string warriedThanksAnimationName = "WarriedToHappy";

    [SpineAnimation(dataField = "skeletonData")]
    [Tooltip("Specifies the animation name which should be played before the thanks animation when visitor is in an angry mood.")]
    public string angryThanksAnimationName = "AngryToHappy";


    [Header("Satisfied animations")]
    [SpineAnimation(dataField = "skeletonData")]
    [Tooltip("Specifies the animation name which should be played when a visitor is satisfied because of full order completion.")]
    public string satisfiedAnimationName = "SatisfiedThanks";

    [SpineAnimation(dataField = "skeletonData")]
    [Tooltip("Specifies the animation name which should be played before the satisfied animation when visitor is in a warried mood.")]
    public string warriedSatisfiedAnimationName = "WarriedToHappy";

    [SpineAnimation(dataField = "skeletonData")]
    [Tooltip("Specifies the animation name which should be played before the satisfied animation when visitor is in an angry mood.")]
    public string angrySatisfiedAnimationName = "AngryToHappy";
    #endregion

    #region COMPONENTS
    /// <summary>
    /// Looked up by SetRenderSettings; it is not the Spine component, which is held in
    /// skeletonAnimation.
    /// </summary>
    private Renderer skeletonRenderer;
    private SpineVisitorAnimator animator;
    /// <summary>
    /// Built once in Awake. PlayEnterAnimation jumps straight back to it, while every other
    /// transition walks from currentTrack.
    /// </summary>
    private VisitorAnimationTrack root;
    private VisitorAnimationTrack currentTrack;
    #endregion

    #region FLAGS
    /// <summary>
    /// Set only after a successful start in PlayThanksAnimation or PlaySatisfiedAnimation, and
    /// cleared by every PlayTrack call or by the matching finish callback.
    /// </summary>
    private bool thanksAnimationActive;
    private bool satisfiedAnimationActive;
    #endregion

    #region BEHAVIOUR_CALLBACKS
    private SkeletonAnimation skeletonAnimation;

    /// <summary>
    /// Unity calls Reset in the editor when the component is added or reset, so the renderer
    /// settings are applied before play mode too.
    /// </summary>
    private void Reset() {
      SetRenderSettings();
    }

    private void Awake() {
      // Must run first because it fills skeletonAnimation, which the animator wraps in the next
      // steps.
      CheckSpineAnimation();

      // The Spine animation state is cleared whenever the object is disabled, so a re-enabled
      // visitor starts with no leftover track.
      skeletonAnimation.clearStateOnDisable = true;
      animator = new SpineVisitorAnimator(skeletonAnimation);

      SetRenderSettings();

      // The builder gets the same animator instance, so every track it creates plays on this one
      // skeleton and reports completion through its OnAnimationFinished event.
      VisitorAnimationRootTrackBuilder builder = new VisitorAnimationRootTrackBuilder(animator);

      builder.SetHappyMoveAnimation(enterAnimationName);
      builder.SetHappyAnimation(happyMoodAnimationName, happyMoodIdleAnimationName, happyMoodOutroAnimationName);
      builder.SetWarriedAnimation(happyMoodOutroAnimationName, warriedAnimationName, warriedIdleAnimationName,
          warriedOutroAnimationName);
      builder.SetAngryAnimation(angryAnimationName, angryIdleAnimationName);
      // ThanksAnimationFinished and SatisfiedAnimationFinished go to the builder as callbacks,
      // which is the only way the one-shot flags get cleared apart from PlayTrack.
      builder.SetThanksAnimation(thanksAnimationName, warriedThanksAnimationName,
          angryThanksAnimationName, ThanksAnimationFinished);
      builder.SetSatisfiedAnimation(satisfiedAnimationName, warriedSatisfiedAnimationName,
          angrySatisfiedAnimationName, SatisfiedAnimationFinished);
      builder.SetAngryMoveAnimation(angryLeavingAnimationName);

      // The built root is also the starting current track, so the first PlayTrack moves away from
      // it.
      root = builder.BuildRootTrack();
      currentTrack = root;
    }

    /// <summary>
    /// Public, so it can also be called from outside play mode to bind the skeleton data before
    /// Awake.
    /// </summary>
    public void CheckSpineAnimation() {
      skeletonAnimation = gameObject.GetComponent<SkeletonAnimation>();
      if (skeletonAnimation == null) {
        // With no SkeletonAnimation on the object, one is added that is already initialised with
        // skeletonData.
        skeletonAnimation = SkeletonRenderer.AddSpineComponent<SkeletonAnimation>(gameObject, skeletonData);
      } else {
        // The asset is reassigned only when it is missing or differs from skeletonData, so a
        // matching component is left untouched.
        if (skeletonAnimation.skeletonDataAsset == null || !skeletonAnimation.skeletonDataAsset.Equals(skeletonData)) {
          skeletonAnimation.skeletonDataAsset = skeletonData;
        }
      }
    }

    /// <summary>
    /// Puts visitors on the "Visitors" sorting layer and turns off probes, motion vectors and
    /// shadows, since a 2D skeleton needs none of them.
    /// </summary>
    private void SetRenderSettings() {
      skeletonRenderer = GetComponent<Renderer>();

      skeletonRenderer.sortingLayerName = "Visitors";
      skeletonRenderer.lightProbeUsage = LightProbeUsage.Off;
      skeletonRenderer.motionVectorGenerationMode = MotionVectorGenerationMode.ForceNoMotion;
      skeletonRenderer.shadowCastingMode = ShadowCastingMode.Off;
      skeletonRenderer.receiveShadows = false;
      skeletonRenderer.reflectionProbeUsage = ReflectionProbeUsage.Off;
    }

    #endregion

    #region PUBLIC_METHODS

    /// <summary>
    /// Stops the current animation and plays the entering animation of the root track for a specified duration.
    /// </summary>
    public void PlayEnterAnimation(float duration) {
      // Unlike PlayTrack, this leaves the thanks and satisfied flags as they are and skips MoveTo,
      // so the root is played even if no transition leads to it.
      currentTrack.animation.Stop();
      currentTrack = root;
      currentTrack.animation.Play(duration);
    }

    /// <inheritdoc />
    /// 
    public void PlayHappyAnimation(float duration) {
      PlayTrack(VisitorAnimationSet.Happy, duration);
    }

    /// <inheritdoc />
    /// 
    public void PlayWarriedAnimation(float duration) {
      PlayTrack(VisitorAnimationSet.Warried, duration);
    }

    /// <inheritdoc />
    /// 
    public void PlayAngryAnimation(float duration) {
      PlayTrack(VisitorAnimationSet.Angry, duration);
    }

    /// <inheritdoc />
    /// 
    public void PlayAngryLeavingAnimation() {
      // Positive infinity, unlike NaN, is not replaced by fullDuration in PlayTrack, so it reaches
      // the track unchanged.
      PlayTrack(VisitorAnimationSet.AngryLeaving, float.PositiveInfinity);
    }

    /// <inheritdoc />
    /// 
    public void PlayHappyLeavingAnimation() {
      PlayTrack(VisitorAnimationSet.Leaving, float.PositiveInfinity);
    }
    #endregion

    #region THANKS_ANIMATION

    public event Action OnThanksAnimationFinished;

    /// <inheritdoc />
    /// 
    public void PlayThanksAnimation() {
      if (!thanksAnimationActive) {
        // NaN makes PlayTrack use the track's fullDuration. The flag is set afterwards because
        // PlayTrack clears both flags, and setting it first would undo the guard.
        PlayTrack(VisitorAnimationSet.Thanks, float.NaN);
        thanksAnimationActive = true;
      }
    }

    /// <summary>
    /// The flag is cleared before the event is raised, so a handler may start another thanks
    /// animation right away.
    /// </summary>
    private void ThanksAnimationFinished() {
      thanksAnimationActive = false;
      OnThanksAnimationFinished?.Invoke();
    }
    #endregion

    #region SATISFIED_ANIMATION
    public event Action OnSatisfiedAnimationFinished;

    /// <inheritdoc />
    /// 
    public void PlaySatisfiedAnimation() {
      if (!satisfiedAnimationActive) {
        PlayTrack(VisitorAnimationSet.Satisfied, float.NaN);
        satisfiedAnimationActive = true;
      } else {
        // A second call while the satisfied animation runs is ignored, so no second finish event
        // is produced for it.
        Debug.LogError(" satisfiedAnimationActive is ACTIVE. Visitor will never leave kitchen");
      }
    }

    private void SatisfiedAnimationFinished() {
      satisfiedAnimationActive = false;
      OnSatisfiedAnimationFinished?.Invoke();
    }
    #endregion

    #region ANIMATION_EVENTS
    /// <summary>
    /// Clears both one-shot flags, stops the current track and looks for a transition to the
    /// requested set. The duration is passed through as given unless it is NaN: for example, 3
    /// plays for 3, while NaN plays for fullDuration.
    /// </summary>
    private void PlayTrack(VisitorAnimationSet set, float duration) {
      thanksAnimationActive = false;
      satisfiedAnimationActive = false;
      currentTrack.animation.Stop();
      // When MoveTo returns null, currentTrack stays the same track that was just stopped, and
      // nothing new plays.
      VisitorAnimationTrack newTrack = currentTrack.MoveTo(set);
      if (newTrack != null) {
        currentTrack = newTrack;
        currentTrack.animation.Play(float.IsNaN(duration) ? currentTrack.animation.fullDuration : duration);
      }
    }
    #endregion

    /// <summary>
    /// Only the animator's time scale is frozen. The flags and currentTrack stay as they are, so a
    /// finish callback can still arrive after Resume.
    /// </summary>
    public void Pause() {
      animator.Pause();
    }

    public void Resume() {
      animator.Resume();
    }
  }
}
