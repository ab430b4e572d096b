/*
 * Tracks the cooldown between video-based life restores with a named LongRunningTimer kept by
 * InGameTimers.
 */
using Core;
using Core.Data;
using GameKit.Data;
using Newtonsoft.Json;
using Game.Profiles;
using Game.Timing;

namespace Game.Attempts
{
    public class RestoreLifeForVideoTimer
    {
        const string TIMER_NAME = "life_video_timer";
        int WATCH_VIDEO_WAIT_TIME = 40;
        private LongRunningTimer restoringTimer;

        /// <summary>
        /// Also true when InGameTimers returned no timer under TIMER_NAME, so a restore is allowed
        /// before any cooldown has run.
        /// </summary>
        public bool IsTimerFinished => restoringTimer == null || restoringTimer.elapsed;
        
        public RestoreLifeForVideoTimer(int cooldown)
        {
            WATCH_VIDEO_WAIT_TIME = cooldown;
            restoringTimer = InGameTimers.main.GetTimer(TIMER_NAME);
        }

        public void Reset()
        {
            // Creates a new timer under the same name, using the cooldown from the constructor,
            // and starts it with no callbacks.
            restoringTimer = InGameTimers.main.CreateTimer(TIMER_NAME, WATCH_VIDEO_WAIT_TIME);
            restoringTimer.Run(null, null);
        }
    }

}
