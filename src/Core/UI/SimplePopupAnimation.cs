using DG.Tweening;

namespace Core.UI
{
    /// <summary>
    /// No animation: the popup is shown or hidden at once and the callback runs in the same call.
    /// </summary>
    public class SimplePopupAnimation : PopupAnimation
    {
        public SimplePopupAnimation(Popup popup) : base(popup)
        {
        }

        public override void PlayOpenningAnimation(TweenCallback onComplete)
        {
            SetPopupActive();
            if (onComplete != null)
            {
                onComplete();
            }
        }

        public override void PlayClosingAnimation(TweenCallback onComplete)
        {
            SetPopupInactive();
            if (onComplete != null)
            {
                onComplete();
            }
        }

        /// <summary>
        /// Nothing is ever running: both animations finish inside their own call.
        /// </summary>
        public override void FinishAnimation()
        {
        }
    }
}
