/*
 * Shows a like icon with a scale pop. Awake records the start scale and hides the object. Run
 * shows it and tweens its scale to three times that size over half a second with an InOutBack
 * ease. When the tween ends, the object is hidden again, its scale is restored and the caller's
 * callback is invoked.
 */
using System;
using DG.Tweening;
using UnityEngine;

namespace Game.Kitchen.Visitors
{
    public class LikeIconAnimation : MonoBehaviour
    {
        private Action OnCompleted;
        private float initialScale;

        void Awake()
        {
            // Only x is read, and it is later applied to all three axes.
            initialScale = transform.localScale.x;
            gameObject.SetActive(false);
        }

        public void Run(Action onAnimationCompleted)
        {
            OnCompleted = onAnimationCompleted;
            gameObject.SetActive(true);

            Tweener animation = transform.DOScale(Vector3.one * initialScale * 3, 0.5f).SetEase(Ease.InOutBack);
            animation.onComplete += OnAnimationCompleted;
            animation.Play();
        }

        void OnAnimationCompleted()
        {
            gameObject.SetActive(false);
            transform.localScale = Vector3.one * initialScale;

            if (OnCompleted != null)
            {
                OnCompleted();
            }
        }
    }
}
