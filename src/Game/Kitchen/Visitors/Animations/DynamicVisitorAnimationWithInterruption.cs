/*
 * Runs an interruption step before a main animation. Play stores the requested duration and lets
 * the quick-finish player cut off the animator's current animation. Once that reports finished,
 * the stored duration is passed on to the main animation; without an interruption player, the main
 * animation starts at once. fullDuration and Stop go to the main animation, and Stop also detaches
 * and stops the interruption.
 */
namespace Game.Kitchen.Visitors.Animations
{
    public class DynamicVisitorAnimationWithInterruption : IDynamicVisitorAnimation
    {
        private AnimationQuickFinishPlayer interruption;
        private IDynamicVisitorAnimation main;
        
        /// <summary>
        /// Kept between Play and the interruption's finished event, because the main animation only
        /// starts later.
        /// </summary>
        private float durationTotal;
        
        public DynamicVisitorAnimationWithInterruption(
            AnimationQuickFinishPlayer interruption,
            IDynamicVisitorAnimation main)
        {
            this.interruption = interruption;
            this.main = main;
        }
        
        public float fullDuration
        {
            get
            {
                if (main == null)
                    return 0f;
                
                return main.fullDuration;
            }
        }
        
        public void Play(float duration)
        {
            durationTotal = duration;
            PlayInterruption();
        }

        private void PlayInterruption()
        {
            if (interruption != null)
            {
                interruption.OnPlayerFinished += OnInterruptionFinished;
                interruption.Play();
            }
            else
            {
                PlayMainAnimation();
            }
        }

        private void OnInterruptionFinished()
        {
            interruption.OnPlayerFinished -= OnInterruptionFinished;
            PlayMainAnimation();
        }

        private void PlayMainAnimation()
        {
            // The whole stored duration is passed on; nothing is subtracted for the interruption
            // step. With no main animation, nothing plays after the interruption.
            if (main != null)
                main.Play(durationTotal);
        }
        
        public void Stop()
        {
            if (interruption != null)
            {
                interruption.OnPlayerFinished -= OnInterruptionFinished;
                interruption.Stop();
            }
            
            if (main != null)
            {
                main.Stop();
            }
        }
    }
}
