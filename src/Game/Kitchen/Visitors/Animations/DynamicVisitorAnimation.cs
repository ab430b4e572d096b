/*
 * Chains an optional intro, a body and an outro into one animation that fills a requested
 * duration. Each stage subscribes to its player's finished event, unsubscribes in the handler, and
 * starts the next stage; an absent stage is skipped straight away. Play first takes the intro and
 * outro lengths off the duration, and the body is then fitted into what is left through
 * AnimationFitter. After the last present stage, the optional callback runs, and Stop detaches
 * every handler so the chain cannot move on.
 */
using System;

namespace Game.Kitchen.Visitors.Animations
{
    public class DynamicVisitorAnimation : IDynamicVisitorAnimation
    {
        /// <summary>
        /// Optional, and run once the final present stage has finished.
        /// </summary>
        private Action OnFinishedCallback;
        
        private ITransitionAnimationPlayer intro;
        private IVisitorAnimationPlayer body;
        private ITransitionAnimationPlayer outro;
        
        /// <summary>
        /// Time left for the body after the intro and outro lengths are subtracted; set by Play
        /// before the chain starts.
        /// </summary>
        private float bodyDuration;

        public DynamicVisitorAnimation(
            ITransitionAnimationPlayer intro,
            IVisitorAnimationPlayer body,
            ITransitionAnimationPlayer outro,
            Action OnFinishedCallback = null)
        {
            this.intro = intro;
            this.body = body;
            this.outro = outro;
            this.OnFinishedCallback = OnFinishedCallback;
        }

        /// <summary>
        /// Sums one loop of each present stage, which is the natural length with the body played
        /// once.
        /// </summary>
        public float fullDuration
        {
            get
            {
                float duration = 0f;

                if (intro != null)
                    duration += intro.oneLoopDuration;
                
                if (body != null)
                    duration += body.oneLoopDuration;
                
                if (outro != null)
                    duration += outro.oneLoopDuration;

                return duration;
            }
        }

        public void Play(float duration)
        {
            // With an intro of 1s, an outro of 0.5s and a duration of 4s, the body gets 2.5s. A
            // duration shorter than intro plus outro leaves zero or less, and PlayBody then skips
            // the body.
            bodyDuration = ShrinkToBodyDuration(duration);
            
            PlayIntro();
        }

        private float ShrinkToBodyDuration(float duration)
        {
            if (intro != null)
                duration -= intro.oneLoopDuration;

            if (outro != null)
                duration -= outro.oneLoopDuration;

            return duration;
        }

        private void PlayIntro()
        {
            if (intro != null)
            {
                intro.OnPlayerFinished += OnIntroFinished;
                intro.Play();
            }
            else
            {
                PlayBody();
            }
        }

        private void OnIntroFinished()
        {
            // Detaching first stops a later finished event from this player from starting the body
            // a second time.
            intro.OnPlayerFinished -= OnIntroFinished;
            PlayBody();
        }

        private void PlayBody()
        {
            // The body is skipped when it is absent or no time is left. An infinite duration stays
            // infinite after the subtraction, and Fit then loops the body Int32.MaxValue times at
            // normal speed.
            if (body != null && bodyDuration > 0f)
            {
                body.OnPlayerFinished += OnBodyFinished;
                FitResult fitResult = AnimationFitter.Fit(bodyDuration, body.oneLoopDuration);
                body.Play(fitResult.timeScale, fitResult.loopsTotal);
            }
            else
            {
                PlayOutro();
            }
        }

        private void OnBodyFinished()
        {
            body.OnPlayerFinished -= OnBodyFinished;
            PlayOutro();
        }

        private void PlayOutro()
        {
            if (outro != null)
            {
                outro.OnPlayerFinished += OnOutroFinished;
                outro.Play();
            }
            else
            {
                FinishAnimation();
            }
        }

        private void OnOutroFinished()
        {
            outro.OnPlayerFinished -= OnOutroFinished;
            FinishAnimation();
        }

        private void FinishAnimation()
        {
            OnFinishedCallback?.Invoke();
        }

        /// <summary>
        /// Detaches every stage handler whichever stage is running. After Stop no further stage
        /// starts, and the finished callback is not reached through the chain.
        /// </summary>
        public void Stop()
        {
            if (intro != null)
            {
                intro.OnPlayerFinished -= OnIntroFinished;
                intro.Stop();
            }

            if (body != null)
            {
                body.OnPlayerFinished -= OnBodyFinished;
                body.Stop();
            }

            if (outro != null)
            {
                outro.OnPlayerFinished -= OnOutroFinished;
                outro.Stop();
            }
        }
    }
}
