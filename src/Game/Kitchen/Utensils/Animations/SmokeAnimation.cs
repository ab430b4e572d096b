/*
 * Controls a looping Spine smoke effect on a utensil. Play shows and restarts the loop.
 * PlaySpoiledSmokeAnimation tints the skeleton towards spoiledColor over the given time, and
 * TurnToSpoiled applies that color at once. Stop kills the tween, restores white and hides the
 * object, while Pause and Resume set the animation state's time scale.
 */
using DG.Tweening;
using Spine.Unity;
using UnityEngine;

namespace Game.Kitchen.Utensils.Animations
{
    [RequireComponent(typeof(SkeletonAnimation))]
    public class SmokeAnimation : MonoBehaviour
    {
        [Tooltip("Used to overlay the smoke animation to show smoke from the spoiled dish.")]
        public Color spoiledColor;

        [Spine.Unity.SpineAnimation]
        [SerializeField] private string smokeAnimationName = null;

        private SkeletonAnimation animator;
        private Tweener smokeSpoiledAnimation;

        /// <summary>
        /// Editor defaults: the sorting layer, and an opaque spoiled color, since a default Color
        /// has alpha 0.
        /// </summary>
        private void Reset()
        {
            GetComponent<MeshRenderer>().sortingLayerName = "FoodOnUtensil";
            spoiledColor.a = 1f;
        }

        private void Awake()
        {
            animator = GetComponent<SkeletonAnimation>();
            // Hidden until Play.
            gameObject.SetActive(false);
        }

        public void Play()
        {
            gameObject.SetActive(true);
            animator.Initialize(true);
            animator.AnimationName = smokeAnimationName;
            animator.loop = true;
            animator.timeScale = 1;
        }

        public void PlaySpoiledSmokeAnimation(float utensilSpoiledTime)
        {
            // The tween reads and writes the skeleton color on each step, so it starts from
            // whatever tint is current; e.g. utensilSpoiledTime 10 reaches spoiledColor after 10
            // seconds.
            smokeSpoiledAnimation = DOTween.To(
                () => animator.skeleton.GetColor(),
                color => animator.skeleton.SetColor(color),
                spoiledColor, utensilSpoiledTime);
        }

        public void TurnToSpoiled()
        {
            animator.skeleton.SetColor(spoiledColor);
        }

        public void Stop()
        {
            if (smokeSpoiledAnimation != null) {
                smokeSpoiledAnimation.Kill();
            }

            animator.skeleton.SetColor(Color.white);
            gameObject.SetActive(false);
        }

        public void Pause()
        {
            // Changes only the Spine time scale; the color tween keeps running.
            animator.state.TimeScale = 0;
        }

        public void Resume()
        {
            animator.state.TimeScale = 1;
        }
    }
}
