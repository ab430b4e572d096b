/*
 * Restores play attempts over time with a single countdown timer stored in InGameTimers under
 * TIMER_NAME. The constructor resumes a saved timer, trims it to the cooldown and credits attempts
 * earned while it ran out. Each time a timer ends, one attempt is restored and the next timer
 * starts. CreateTimer returns null once the profile holds full attempts, so a null restoringTimer
 * means no restore is pending. RemoveAttempt starts a timer again in that case. Whenever an
 * existing timer is replaced, StopTimer runs first and clears the TIMER_NAME entry before a new
 * one is registered.
 */
using Game.Profiles;
using Game.Timing;
using UnityEngine;

namespace Game.Attempts
{
    public class RestoringAttemptController
    {
        public const string TIMER_NAME = "attempt_timer";
        /// <summary>
        /// Cooldown in seconds. The constructor overwrites this default with its colldown argument.
        /// </summary>
        private int RESTORE_ATTEMPT_WAIT_TIME = 60;

        private LongRunningTimer restoringTimer;
        private SimpleCountDownTimer.OnTickDelegate onTickHandler;

        public RestoringAttemptController(SimpleCountDownTimer.OnTickDelegate onTickHandler, int colldown)
        {
            RESTORE_ATTEMPT_WAIT_TIME = colldown;
            // If no timer is found here, nothing runs until RemoveAttempt or Restore creates one.
            restoringTimer = InGameTimers.main.GetTimer(TIMER_NAME);            
            this.onTickHandler = onTickHandler;

            if (restoringTimer != null)
            {               
                // Runs before CheckElapsedCount, so a saved timer longer than the current cooldown
                // is replaced by a full cooldown, or by none while attempts are full, before any
                // elapsed time is counted.
                CheckMaxTimeWait();
                if (restoringTimer != null)
                    CheckElapsedCount();
            }
        }

        private void CheckElapsedCount()
        {
            if (restoringTimer.elapsed)
            {
                // Once the timer has elapsed, secondsToEnd is the time since its end. The +1
                // counts the attempt due at the end itself. With a cooldown of 60 and 130 s
                // elapsed: count = 130 / 60 + 1 = 3, and the new timer gets 180 - 130 = 50 s.
                int elapsedTime = (int)Mathf.Abs(restoringTimer.secondsToEnd);
                int count = elapsedTime / RESTORE_ATTEMPT_WAIT_TIME + 1;

                Profile.main.RestoreAttempt(count);
                StopTimer();

                restoringTimer = CreateTimer
                (
                    RESTORE_ATTEMPT_WAIT_TIME * count
                    - elapsedTime
                );
            }
            else
            {
                // The timer has not elapsed yet, so it is resumed with the same tick and
                // completion handlers that CreateTimer attaches.
                restoringTimer.Run (onTickHandler, RestoreAttemptTimerhandler);
            }
        }

        private void CheckMaxTimeWait()
        {
            if (restoringTimer.secondsToEnd > RESTORE_ATTEMPT_WAIT_TIME)
            {
                Debug.LogError(restoringTimer.secondsToEnd);
                StopTimer();
                restoringTimer = CreateTimer(RESTORE_ATTEMPT_WAIT_TIME);
            }
        }

        private void RestoreAttemptTimerhandler()
        {
            // Every timer end restores exactly one attempt and starts a full cooldown, or no timer
            // if attempts are now full.
            Restore(1, true);
        }    

        public void Restore(int count, bool resetTimer)
        {               
            Profile.main.RestoreAttempt(count);
            StopTimer();
            
            // Keeps the remaining time unless a reset is requested or no timer was running. With
            // 40 s left, Restore(2, false) starts a 40 s timer, while Restore(2, true) starts a
            // full cooldown.
            var duration = restoringTimer == null | resetTimer ? RESTORE_ATTEMPT_WAIT_TIME : restoringTimer.secondsToEnd;
            restoringTimer = CreateTimer(duration);
        }

        public void RemoveAttempt()
        {
            Profile.main.RemoveAttempt();

            // A running timer is left as it is, so spending more attempts never resets or
            // lengthens the current wait.
            if (restoringTimer == null)
            {
                restoringTimer = CreateTimer(RESTORE_ATTEMPT_WAIT_TIME);
            }
        }

        private void StopTimer()
        {
            // Runs even when restoringTimer is null, clearing whatever is registered under
            // TIMER_NAME.
            InGameTimers.main.RemoveTimer (TIMER_NAME);

            if (restoringTimer != null)
            {
                restoringTimer.Stop();
            }
        }
        
        private LongRunningTimer CreateTimer(float duration)
        {
            // Callers store this null, and that is how the rest of the class knows no restore is
            // pending.
            if(Profile.main.IsFullAttempt)
            {
                return null;
            }

            var timer = InGameTimers.main.CreateTimer (TIMER_NAME, duration);
            timer.Run (onTickHandler, RestoreAttemptTimerhandler);

            return timer;   
        }
    }
}
