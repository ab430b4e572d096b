/*
 * Builds a DOTween sequence that flies a transform along a Bezier curve while spinning it, invokes
 * a callback on arrival, then punches its scale.
 */
using DG.Tweening;
using UnityEngine;

namespace Meta.Levels
{
    [System.Serializable]
    public class FlyVictoryCoinsEffect
    {
        [SerializeField]
        private BezierCurve curve;
        [Range(0.1f, 10f)]
        [SerializeField]
        [Tooltip("Flying time")]
        private float flyAnimationTime = 1;
        
        [Range(0.1f, 10f)]
        [SerializeField] 
        [Tooltip("Scaling time")]
        private float scaleAnimation = 0.2f;
        
        [Range(0f, 2f)]
        [SerializeField] 
        [Tooltip("Scale value")]
        private float scaleValue = 1.2f;
        
        [SerializeField]
        [Tooltip("Rotate")]
        private Vector3 rotate = new Vector3(0,0, 360f);

        /// <summary>
        /// The transform is placed at the curve's start before the sequence is built; the caller
        /// owns the returned sequence and decides when it plays.
        /// </summary>
        public Sequence CreateCoinsTween(Transform coinsTransform, TweenCallback OnReachCoin)
        {
            coinsTransform.transform.position = curve.GetPointAt(0);

            return DOTween.Sequence()
                .Append(DOTween.To(() => 0f, x =>
                {
                    // The tween drives x from 0 to 100 with snapping, so the curve parameter moves
                    // in steps of 0.01; x = 50 gives the point at 0.5.
                    coinsTransform.position = curve.GetPointAt(x * 0.01f);
                }, 100f, flyAnimationTime).SetOptions(true).OnComplete(OnReachCoin))
                .Join(coinsTransform.DORotate(rotate, flyAnimationTime, RotateMode.FastBeyond360))
                .Append(coinsTransform.DOPunchScale(coinsTransform.localScale * scaleValue, scaleAnimation, 10));
            
        }
    }
}
