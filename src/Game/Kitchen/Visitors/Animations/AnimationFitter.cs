/*
 * Works out how to fit a looping clip into a playback time. It returns a whole number of loops and
 * a speed factor that makes those loops fill the time exactly. When the time is infinite, it
 * returns endless loops at normal speed.
 */
using System;

namespace Game.Kitchen.Visitors.Animations
{
    public static class AnimationFitter
    {
        public static FitResult Fit(float playbackDuration, float animationDuration)
        {
            if (Single.IsPositiveInfinity(playbackDuration))
            {
                return new FitResult()
                {
                    timeScale = 1f, 
                    loopsTotal = Int32.MaxValue
                };
            }

            return FitToFinitePlayback(playbackDuration, animationDuration);
        }

        public static FitResult FitToFinitePlayback(float playbackDuration, float animationDuration)
        {
            // Adding 0.5 before the cast rounds to the nearest loop count. For example, 5s of
            // playback over a 2s clip gives 2.5 + 0.5 = 3 loops, and timeScale = 2 / 5 * 3 = 1.2,
            // so three loops at 1.2 speed take 5s.
            int loopsTotal = (int)((playbackDuration / animationDuration) + 0.5f);

            // A playback much shorter than the clip would round to zero loops, so one loop is kept
            // instead and played faster. For example, 0.5s over a 2s clip gives one loop at
            // timeScale 4.
            if (loopsTotal == 0)
                loopsTotal = 1;

            float timeScale = (animationDuration / playbackDuration) * loopsTotal;
            
            return new FitResult()
            {
                timeScale = timeScale, 
                loopsTotal = loopsTotal
            };
        }
    }
}
