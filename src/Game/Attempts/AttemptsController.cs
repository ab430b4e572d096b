/*
 * Tracks the player's attempts for UI views: it restores attempts through a
 * RestoringAttemptController, gates video restores behind a cooldown timer, and pushes attempt
 * totals and countdown ticks to registered views. A view that registers through
 * SetAttemptViewListener gets the current total at once. Later totals arrive through the
 * USER_ATTEMPTS_AMOUNT_CHANGED message, which stays subscribed only while at least one view is
 * registered.
 */
using Core;
using Game.Timing;
using System;
using System.Collections.Generic;

namespace Game.Attempts
{
    public class AttemptsController : IRestoreAttemptsController
    {
        private RestoringAttemptController _restoreController;
        private RestoreLifeForVideoTimer _videoRestoreTimer;

        /// <summary>
        /// A set, so a view registered twice is stored once and gets each update once.
        /// </summary>
        private HashSet<IAttemptsViewListener> attemptsListeners = new HashSet<IAttemptsViewListener>();

        public AttemptsController(int cooldown, int videoCooldown)
        {
            // The restore controller is handed RestoreAttemptTickHandler as its tick callback,
            // which turns the time left into the countdown the views show.
            _restoreController = new RestoringAttemptController(RestoreAttemptTickHandler, cooldown);
            _videoRestoreTimer = new RestoreLifeForVideoTimer(videoCooldown);
        }

        public void RestoreAttemptForGems()
        {
            // Passes Int32.MaxValue as the amount, where the video path passes 1.
            _restoreController.Restore(Int32.MaxValue, false);
        }

        public void RemoveAttempt()
        {
            _restoreController.RemoveAttempt();
        }

        public void RestoreAttemtpForVideo()
        {
            _restoreController.Restore(1, false);
            // Restarting the video timer makes CanRestoreForVideo false until the video cooldown
            // has passed.
            _videoRestoreTimer.Reset();
            Profiles.AnalyticsData.main.AddOneLifeRestored();
        }

        public void SetAttemptViewListener(IAttemptsViewListener attemptsListener)
        {
            // The count is checked before Add, so the message subscription is made only for the
            // first view.
            if (attemptsListeners.Count == 0)
                Messenger.AddListener(GameEvent.USER_ATTEMPTS_AMOUNT_CHANGED, SyncAttemtsUI);
            attemptsListeners.Add(attemptsListener);
            attemptsListener.SetTotalAttempts(Profiles.Profile.main.totalAttempts);

            
        }

        public void RemoveListener(IAttemptsViewListener attemptsListener)
        {

            attemptsListeners.Remove(attemptsListener);
            // Unsubscribes once the last view leaves, so totals are no longer read while nothing
            // shows them.
            if (attemptsListeners.Count == 0)
                Messenger.RemoveListener(GameEvent.USER_ATTEMPTS_AMOUNT_CHANGED, SyncAttemtsUI);
        }

        public bool CanRestoreForVideo => _videoRestoreTimer.IsTimerFinished;
        
        
        void SyncAttemtsUI()
        {
            foreach (var item in attemptsListeners)
            {
                item.SetTotalAttempts(Profiles.Profile.main.totalAttempts);
            }
        }

        private void RestoreAttemptTickHandler(float timeLeftToEnd, float percentLeftToEnd)
        {
            if (attemptsListeners.Count == 0)
                return;
            // Splits the seconds left into whole minutes and seconds: 125.7 gives 2 minutes, and
            // (int)(125.7 - 120) gives 5 seconds.
            var minutes = (int)(timeLeftToEnd / 60);
            var seconds = (int) (timeLeftToEnd - minutes * 60);
            foreach (var item in attemptsListeners)
            {
                item.OnTimerTick(minutes,seconds);
            }
        }

    }
}
