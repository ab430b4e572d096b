/*
 * Bounces a UI element each time it is enabled: its scale tweens away from the size captured in
 * Awake by _scaleValue on x and y, then back to that size, each step taking _duration seconds.
 */
namespace UI.Animations
{
    using DG.Tweening;

    using UnityEngine;

    [RequireComponent(typeof(RectTransform))]
    public class BounceAndScaleAnimation : MonoBehaviour
    {
        [SerializeField] 
        private bool _scaleUp = true;
        
        [SerializeField] 
        private float _scaleValue = 0.5f;

        [SerializeField] 
        private float _duration = 0.5f;

        private RectTransform _rectTrs;
        private Vector3 _defaultScale;

        private void Awake()
        {
            _rectTrs = GetComponent<RectTransform>();
            // Captured once before any tween runs, so each enable returns the element to this same
            // size.
            _defaultScale = _rectTrs.localScale;
        }

        private void OnEnable()
        {
            if (_scaleUp)
            {
                // Example: a default scale of (1, 1, 1) with _scaleValue 0.5 grows to (1.5, 1.5,
                // 1); z is set to 1 in this first step.
                _rectTrs.DOScale(new Vector3(_defaultScale.x + _scaleValue, _defaultScale.y + _scaleValue, 1), _duration)
                        .SetEase(Ease.InBounce).onComplete = () =>
                {
                    _rectTrs.DOScale(_defaultScale, _duration).SetEase(Ease.OutBounce);
                };
            }
            else
            {
                _rectTrs.DOScale(new Vector3(_defaultScale.x - _scaleValue, _defaultScale.y - _scaleValue, 1), _duration)
                        .SetEase(Ease.OutBounce).onComplete = () =>
                {
                    _rectTrs.DOScale(_defaultScale, _duration).SetEase(Ease.InBounce);
                };
            }
        }
    }
}
