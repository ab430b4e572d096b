/*
 * Shows visitor states with one SpriteRenderer by swapping in a sprite per state. Entering and
 * leaving use sorting order -1, and the waiting, thanks and satisfied states use 1. Callers'
 * durations are ignored. Thanks and satisfied are timed by coroutines that count two seconds of
 * unpaused time before raising their events. Because every sprite change goes through
 * PlayAnimation, which stops both coroutines, switching state before they end means their events
 * never fire.
 */
using System;
using System.Collections;
using UnityEngine;

namespace Game.Kitchen.Visitors.Animations {
  /// <summary>
  /// Behaviour component is used to switch visitor animations using single bound renderer. 
  /// This class is used to simulate visitor animator. 
  /// Class will automatically try to add SpriteRenderer to its game object at the Awake. 
  /// </summary>
  [ExecuteInEditMode]
  public class SpriteVisitorRendererStateMachine : MonoBehaviour, IVisitorRendererStateMachine{

    #region SETTINGS
    [Tooltip("Used to specify using what sprite to render a visitor when he is entering a kitchen.")]
    public Sprite enterKitchenSprite;

    [Tooltip("Used to specify using what sprite to render a visitor when he is waiting for his order and happy.")]
    public Sprite happySprite;

    [Tooltip("Used to specify using what sprite to render a visitor when he is waiting for his order and warried.")]
    public Sprite warriedSprite;

    [Tooltip("Used to specify using what sprite to render a visitor when he is in engry mood.")]
    public Sprite angrySprite;

    [Tooltip("Used to specify using what sprite to render a visitor when he thanks for an order item.")]
    public Sprite thanksSprite;

    [Tooltip("Used to specify using what sprite to render a visitor when he has received all items from his order.")]
    public Sprite satisfiedSprite;

    #endregion

    #region COMPONENTS
    private SpriteRenderer spriteRenderer;
    private Coroutine thanksAnimationSimulator;
    private Coroutine satisfiedAnimationSimulator;
    #endregion

    #region SORTING_ORDER
    /// <summary>
    /// PlayAnimation overwrites sortingOrder on every state change, so a value set here lasts only
    /// until the next Play call.
    /// </summary>
    public int SortingOrder {
      set {
        spriteRenderer.sortingOrder = value;
      }
    }
    #endregion

    #region BEHAVIOUR_CALLBACKS
    /// <summary>
    /// With ExecuteInEditMode this also runs in the editor, so a SpriteRenderer may be added to the
    /// object outside play mode.
    /// </summary>
    private void Awake() {
      spriteRenderer = gameObject.GetComponent<SpriteRenderer>();
      if (spriteRenderer == null) {
        spriteRenderer = gameObject.AddComponent<SpriteRenderer>();
      }
      spriteRenderer.sortingLayerName = "Visitors";
    }
    #endregion
    #region VISITOR_RENDERER_IMPLEMENTATION

    /// <inheritdoc />
    /// 
    public void PlayEnterAnimation(float duration) {
      // The duration is not used. The sprite stays until the next Play call.
      PlayAnimation(enterKitchenSprite, -1);
    }

    /// <inheritdoc />
    /// 
    public void PlayHappyAnimation(float duration) {
      PlayAnimation(happySprite, 1);
    }

    /// <inheritdoc />
    /// 
    public void PlayWarriedAnimation(float duration) {
      PlayAnimation(warriedSprite, 1);
    }

    /// <inheritdoc />
    /// 
    public void PlayAngryAnimation(float duration) {
      PlayAnimation(angrySprite, 1);
    }

    /// <inheritdoc />
    /// 
    public void PlayAngryLeavingAnimation() {
      // Angry leaving reuses angrySprite but moves it to the back sorting order -1.
      PlayAnimation(angrySprite, -1);
    }

    /// <inheritdoc />
    /// 
    public void PlayHappyLeavingAnimation() {
      // Happy leaving reuses the entering sprite and sort order.
      PlayAnimation(enterKitchenSprite, -1);
    }
    #endregion
    #region THANKS_ANIMATION

    public event Action OnThanksAnimationFinished;

    /// <inheritdoc />
    /// 
    public void PlayThanksAnimation() {
      // A call while the timer runs is ignored without a log, unlike PlaySatisfiedAnimation.
      if (thanksAnimationSimulator == null) {
        PlayAnimation(thanksSprite, 1);

        thanksAnimationSimulator = StartCoroutine(WaitForThanksAnimationEnd());
      }
    }

    private IEnumerator WaitForThanksAnimationEnd() {
      float spentTime = 0;

      // Adds up scaled frame time only while not paused. At 60 fps unpaused, this is about 120
      // frames, and paused frames add nothing.
      while (spentTime < 2) {
        if (!isPaused) {
          spentTime += Time.deltaTime;
        }
        yield return new WaitForEndOfFrame();
      }

      OnThanksAnimationFinished?.Invoke();
      // The field is cleared only after the event, so a handler that calls PlayThanksAnimation
      // from inside it is ignored.
      thanksAnimationSimulator = null;
    }
    #endregion

    #region SATISFIED_ANIMATION

    public event Action OnSatisfiedAnimationFinished;

    /// <inheritdoc />
    /// 
    public void PlaySatisfiedAnimation() {
      if (satisfiedAnimationSimulator == null) {
        PlayAnimation(satisfiedSprite, 1);
        satisfiedAnimationSimulator = StartCoroutine(WaitForSatisfiedAnimationEnd());
      } else {
        // A repeat call while the timer runs changes nothing, so the pending finish event is still
        // the only one.
        Debug.LogError(" satisfiedAnimationSimulator != null. Visitor will never leave kitchen");
      }
    }

    private IEnumerator WaitForSatisfiedAnimationEnd() {
      float spentTime = 0;

      while (spentTime < 2) {
        if (!isPaused) {
          spentTime += Time.deltaTime;
        }
        yield return new WaitForEndOfFrame();
      }

      OnSatisfiedAnimationFinished?.Invoke();
      satisfiedAnimationSimulator = null;
    }
    #endregion

    /// <summary>
    /// Cancelling both timers here means any state change, including another thanks, drops their
    /// pending finish events.
    /// </summary>
    private void PlayAnimation(Sprite sprite, int sortingOrder) {
      if (thanksAnimationSimulator != null) {
        StopCoroutine(thanksAnimationSimulator);
        thanksAnimationSimulator = null;
      }
      if (satisfiedAnimationSimulator != null) {
        StopCoroutine(satisfiedAnimationSimulator);
        satisfiedAnimationSimulator = null;
      }
      spriteRenderer.sortingOrder = sortingOrder;
      spriteRenderer.sprite = sprite;
    }

    /// <summary>
    /// Read only by the two timer coroutines; sprite swaps happen even while paused.
    /// </summary>
    private bool isPaused;

    public void Pause() {
      isPaused = true;
    }

    public void Resume() {
      isPaused = false;
    }
  }
}
