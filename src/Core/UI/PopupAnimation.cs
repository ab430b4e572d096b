/*
 * Base for popup animations: the constructor hides the popup's GameObject, and subclasses play the
 * opening and closing animations with the callback the states pass in, and finish a running one
 * when asked.
 */
using DG.Tweening;
using UnityEngine;

namespace Core.UI
{
    public abstract class PopupAnimation
    {
        protected Popup popup;

        public PopupAnimation(Popup popup)
        {
            this.popup = popup;
            SetPopupInactive();
        }

        public void SetPopupActive()
        {
            popup.gameObject.SetActive(true);
        }

        protected void SetPopupInactive()
        {
            popup.gameObject.SetActive(false);
        }

        public abstract void PlayOpenningAnimation(TweenCallback onComplete);
        public abstract void PlayClosingAnimation(TweenCallback onComplete);
        public abstract void FinishAnimation();
    }
}
