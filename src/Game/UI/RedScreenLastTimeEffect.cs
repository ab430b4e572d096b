/*
 * Pulses an image's alpha between opaque and transparent by chaining two fades, each starting the
 * other when it completes. currentTweener marks the loop as running, so StartEffect has no effect
 * until StopEffect kills the loop and resets the alpha.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

namespace UI.Kitchen
{
    [System.Serializable]
    public class RedScreenLastTimeEffect
    {
        [SerializeField]
        private Image Effect;
        [SerializeField]
        private float hideTime = 1;
        
        private Tweener currentTweener;
        
        void ShowEffect()
        {
         currentTweener =    Effect.DOFade(1, hideTime).OnComplete(HideEffect);
        }

        void HideEffect()
        {
         currentTweener =    Effect.DOFade(0, hideTime).OnComplete(ShowEffect);
        }

        public void StartEffect()
        {
            if (currentTweener != null)
                return;
            ShowEffect();
        }

        public void StopEffect()
        {
            if (currentTweener != null)
                currentTweener.Kill();
            // A zero-duration fade sets the image fully transparent at once, whatever point the
            // loop was at.
            Effect.DOFade(0, 0);
            currentTweener = null;
        }
    }
}
