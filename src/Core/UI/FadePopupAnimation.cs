using DG.Tweening;
using UnityEngine;

namespace Core.UI
{
    /// <summary>
    /// Fades the popup's CanvasGroup in on opening and out on closing; the popup is deactivated
    /// once the fade out ends.
    /// </summary>
    public class FadePopupAnimation : PopupAnimation
    {
        private const float Duration = 0.25f;

        private readonly CanvasGroup canvasGroup;
        private Tween tween;

        /// <summary>
        /// Uses the popup's own CanvasGroup, or adds one if the popup has none.
        /// </summary>
        public FadePopupAnimation(Popup popup) : base(popup)
        {
            canvasGroup = popup.GetComponent<CanvasGroup>();
            if (canvasGroup == null)
            {
                canvasGroup = popup.gameObject.AddComponent<CanvasGroup>();
            }
        }

        public override void PlayOpenningAnimation(TweenCallback onComplete)
        {
            canvasGroup.alpha = 0f;
            PlayFade(1f, () =>
            {
                if (onComplete != null)
                {
                    onComplete();
                }
            });
        }

        public override void PlayClosingAnimation(TweenCallback onComplete)
        {
            PlayFade(0f, () =>
            {
                SetPopupInactive();
                if (onComplete != null)
                {
                    onComplete();
                }
            });
        }

        /// <summary>
        /// Completes the running fade, so its callback runs now; does nothing when no fade runs.
        /// </summary>
        public override void FinishAnimation()
        {
            if (tween != null)
            {
                tween.Complete();
            }
        }

        /// <summary>
        /// A fade still running is killed without its callback; the popup states never start a
        /// new animation before the previous one has finished.
        /// </summary>
        private void PlayFade(float endAlpha, TweenCallback onEnd)
        {
            if (tween != null)
            {
                tween.Kill();
            }
            tween = DOTween.To(() => canvasGroup.alpha, alpha => canvasGroup.alpha = alpha, endAlpha, Duration)
                .OnComplete(() =>
                {
                    // Cleared before the callback, which may start the next fade at once.
                    tween = null;
                    onEnd();
                });
        }
    }
}
