/*
 * Shows a text and a sprite, slides the sprite's transform up while shrinking it to zero, then
 * hides both and puts the transform back as it was. Init must run before Play, because it caches
 * the image transform with its resting position and scale. Each tween's kill callback restores
 * that cached state.
 */
using System;
using DG.Tweening;
using TMPro;
using UnityEngine;

namespace UI.Animations
{
    [System.Serializable]
    public class FlyAndFade
    {
        [SerializeField] 
        private TextMeshPro _text;
        [SerializeField] 
        private SpriteRenderer _img;
        [SerializeField] 
        private Ease _ease;

        private Transform _cashedTransform;
        private Vector3 _normalScale;
        private Vector3 _normalPos;
        
        public void Init()
        {
            _cashedTransform = _img.transform;
            _normalPos = _cashedTransform.position;
            _normalScale = _cashedTransform.localScale;
            Hide();
        }

        private void Hide()
        {
            _text.gameObject.SetActive(false);
            _img.gameObject.SetActive(false);
        }

        public void Play(float animationTime = 1f)
        {
            _text.gameObject.SetActive(true);
            _img.gameObject.SetActive(true);
            // Only the scale tween uses the configured ease. The move keeps DOTween's default
            // ease, and both tweens share the same duration.
            _cashedTransform.DOLocalMoveY(4f, animationTime).OnKill(OnKill);
            _cashedTransform.DOScale(Vector3.zero, animationTime).SetEase(_ease).OnKill(OnKill);
        }

        private void OnKill()
        {
            Hide();
            // This restores the world position captured in Init and the local scale, so the next
            // Play starts from the same place.
            _cashedTransform.position = _normalPos;
            _cashedTransform.localScale = _normalScale;
        }

        public void SetText(string toString)
        {
            _text.text = toString;
        }
    }   
}
