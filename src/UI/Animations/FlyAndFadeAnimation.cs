/*
 * Shows a floating text and image that rise and fade. Awake records the starting anchored position
 * and alphas, and OnEnable hides both parts and restores that position. Play fills the text, shows
 * both parts and moves the object under ParentTrns on top of its siblings. It then tweens the
 * fades and the rise, and OnKill hides both parts once the rise tween is killed.
 */
namespace UI.Animations
{
    using DG.Tweening;

    using TMPro;

    using UnityEngine;
    using UnityEngine.UI;

    public class FlyAndFadeAnimation : MonoBehaviour
    {
        [SerializeField]
        private TextMeshProUGUI _text;

        [SerializeField]
        private Image _img;

        private Vector2 _position = Vector2.zero;
        private RectTransform rectTrns;
        private float _textAlpha = 1;
        private float _imgAlpha = 1;
        public Transform ParentTrns;
        private void Awake()
        {
            rectTrns = transform as RectTransform;
            _position = rectTrns.anchoredPosition;
            _textAlpha = _text.alpha;
            _imgAlpha = _img.color.a;
        }

        private void OnEnable()
        {
            _text.gameObject.SetActive(false);
            _img.gameObject.SetActive(false);
            rectTrns.anchoredPosition = _position;
        }

        public void Play(string txt, float animationTime = 1)
        {
            _text.text = txt;
            
            _text.gameObject.SetActive(true);
            _img.gameObject.SetActive(true);

            // worldPositionStays is true, so the object keeps its place on screen when it changes
            // parent.
            rectTrns.SetParent(ParentTrns, true);
            rectTrns.SetAsLastSibling();
            _text.alpha = _textAlpha;
            _img.color = new Color(_img.color.r, _img.color.g, _img.color.b, _imgAlpha);
            _text.DOFade(0, animationTime);
            _img.DOFade(0, animationTime); 
            // The rise is 150 units over a fixed one second, independent of the animationTime used
            // by the fades.
            rectTrns.DOAnchorPosY(rectTrns.anchoredPosition.y + 150, 1).onKill = OnKill;
        }

        private void OnKill()
        {
            _text.gameObject.SetActive(false);
            _img.gameObject.SetActive(false);
        }
    }
}
