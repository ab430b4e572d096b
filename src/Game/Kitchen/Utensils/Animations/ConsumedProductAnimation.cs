/*
 * Flies a product's skeleton from its slot to a target point along a parabola-like DOTween path,
 * shrinking it as it rises. Start must run first, since it caches the parent, the animator, the
 * start height and the minimum scale. PlayConsumedAnimation detaches the object and keeps its
 * world scale, then StartAnimation builds a 10-point path and tweens over 0.2 seconds, calling
 * FixScale on every update and StopAnimation on completion. isBusy stays true from StartAnimation
 * until the completion callback returns the object to its parent.
 */
using System.Collections;
using System.Linq;
using DG.Tweening;
using Spine.Unity;
using UnityEngine;

namespace Game.Kitchen.Utensils.Animations
{
    public class ConsumedProductAnimation : ProductAnimation
    {
        private float maxScaleYCoordinate = 3.71f;
        private Vector3 targetPosition;
        private Vector3 startPosition;
        private float minScale;

        private Transform parent;

        private Vector3 lossyScale;

        public bool isBusy { get; private set; }

        private SkeletonAnimation animator;

        private Tween tweenAnimation;

        protected override void Start()
        {
            base.Start();

            // Half the default scale relative to the current world scale; e.g. defaultScale.x 1
            // and lossyScale.x 2 give 0.25.
            minScale = .5f * defaultScale.x / transform.lossyScale.x;

            // Snapping to the parent's origin makes startPosition, the reference height in
            // FixScale, equal to the parent's world position.
            transform.localPosition = Vector3.zero;
            startPosition = transform.position;

            parent = transform.parent;
            animator = GetComponent<SkeletonAnimation>();
        }

        public void PlayConsumedAnimation(Vector3 targetPosition, OnAnimationCompletedDelegate onAnimationCompleted,
            string animationName = null)
        {
            if (animationName != null)
            {
                animator.state.SetAnimation(0, animationName, true);
            }

            // World scale is captured before detaching; FixScale multiplies it by the height
            // factor so the unparented object keeps its apparent size.
            lossyScale = transform.lossyScale;
            this.targetPosition = targetPosition;
            transform.SetParent(null);
            FixScale();
            SetVisible(true);

            OnAnimationCompleted = onAnimationCompleted;
            // Added after the caller's delegate, so the caller's callback runs first, then the
            // object goes back to its parent at local origin and unit scale and isBusy clears.
            OnAnimationCompleted += () =>
            {
                transform.SetParent(parent);
                transform.localPosition = Vector3.zero;
                transform.localScale = Vector3.one;
                isBusy = false;
            };

            StartAnimation();
        }

        /// <summary>
        /// Spawns a separate skeleton with the same data under the stored parent, waits for the
        /// frame's end, then plays it and destroys its object after the caller's callback.
        /// </summary>
        private IEnumerator CreateTempConsumedAnimation(Vector3 targetPosition,
            OnAnimationCompletedDelegate onAnimationCompleted, string animationName)
        {
            var tempConsumedAnimation = SkeletonAnimation.NewSkeletonAnimationGameObject(animator.skeletonDataAsset);
            tempConsumedAnimation.transform.SetParent(parent);

            var productAnimation = tempConsumedAnimation.gameObject.AddComponent<ConsumedProductAnimation>();

            yield return new WaitForEndOfFrame();

            onAnimationCompleted += () =>
            {
                Destroy(productAnimation.gameObject);
            };
            
            productAnimation.PlayConsumedAnimation(targetPosition, onAnimationCompleted, animationName);
        }

        private void StartAnimation()
        {
            isBusy = true;

            var path = GetPointsForParabola(transform.position.x, transform.position.y, targetPosition.x,
                targetPosition.y, 10);

            // PathMode.Ignore leaves rotation untouched while the transform follows the CatmullRom
            // curve through the points.
            tweenAnimation = transform.DOPath(path, .2f, PathType.CatmullRom, PathMode.Ignore);
            tweenAnimation.onUpdate += FixScale;

            tweenAnimation.onComplete += StopAnimation;
        }

        private void FixScale()
        {
            var yPos = transform.position.y;
            // The rate is 1 at the start height and 0 at 3.71; e.g. start y 1.71 and current y
            // 2.71 give 0.5, halfway between minScale and defaultScale.x. Above 3.71 the rate
            // turns negative and Max holds the scale at minScale.
            var scaleRate = (yPos - maxScaleYCoordinate) / (startPosition.y - maxScaleYCoordinate);

            var resultScale = Mathf.LerpUnclamped(minScale, defaultScale.x, scaleRate);
            transform.localScale = lossyScale * Mathf.Max(resultScale, minScale);
        }

        private Vector3[] GetPointsForParabola(float x0, float y0, float targetX, float targetY, int numberOfPoints)
        {
            // Coefficient of y = a(x−x0)² + y0 through both endpoints; if targetX equals x0 the
            // divisor is zero and a becomes infinite or NaN.
            float a = (targetY - y0) / Mathf.Pow(targetX - x0, 2);

            Vector3[] points = new Vector3[numberOfPoints];
            points[0] = new Vector3(x0, y0, 0);

            // With 10 points the 8 interior ones split into 4 spaced evenly in y, solving the
            // parabola for x, and 4 spaced evenly in x; an odd interior count gives the extra
            // point to the x-spaced half.
            int upNum = Mathf.FloorToInt((numberOfPoints - 2) / 2f);
            float yStep = (targetY - y0) / (upNum + 1);
            // Picks the square root's sign so the y-spaced points move toward the target's side.
            float mult = targetX < x0 ? -1 : 1;
            for (var i = 0; i < upNum; i++)
            {
                float y = y0 + yStep * (i + 1);
                float x = mult * Mathf.Sqrt((y - y0) / a) + x0;
                points[i + 1] = new Vector3(x, y, 0);
            }

            int downNum = Mathf.CeilToInt((numberOfPoints - 2) / 2f);
            float xStep = (targetX - x0) / (downNum + 1);
            for (var i = 0; i < downNum; i++)
            {
                float x = x0 + xStep * (i + 1);
                float y = a * Mathf.Pow(x - x0, 2) + y0;
                points[i + upNum + 1] = new Vector3(x, y, 0);
            }

            points[numberOfPoints - 1] = new Vector3(targetX, targetY, 0);

            // Sorting by y merges the two interleaved sets into one ordered path, lower endpoint
            // first.
            points = points.OrderBy(point => point.y).ToArray();

            return points;
        }

        public void StopTweenAnimation()
        {
            // Kill stops the tween without firing onComplete, so StopAnimation is not called.
            if (tweenAnimation != null && tweenAnimation.IsPlaying())
            {
                tweenAnimation.Kill();
            }
        }
    }
}
