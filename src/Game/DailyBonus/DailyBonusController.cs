/*
 * Tracks when the daily bonus can be taken, using a named long-running timer kept in InGameTimers.
 * Taking the bonus grants the next day's rewards and restarts the timer for one day plus the time
 * left until midnight. The bonus therefore unlocks at midnight and stays available for the
 * following 24 hours, and when the timer elapses Profile.main.ResetDailyBonus is called. While at
 * least one listener is registered, the timer runs and sends listeners either the countdown to
 * unlock or an availability notice. A local push notification is scheduled for the moment of
 * unlock.
 */
using Core.Analytics.Metrica;
using DG.Tweening;
using Game.Profiles;
using Game.Rewards;
using Game.Timing;
using UI.UIEffects;
using Game;
using Core.Data;
using Core.UI;
using System;
using System.Collections.Generic;
using UnityEngine;
using Core.Analytics.CraftOneSignal;
using I2.Loc;

namespace Game.DailyBonus
{
    /// <summary>
    /// Controls daily bonus. Provide information about bonus refresh time.
    /// </summary>
    public class DailyBonusController
    {
        private const float DAILY_BONUS_TIME = 24 * 3600f; //seconds
        private const string UNLOCK_LEVEL = "2";
        private const string TIMER_NAME = "daily_bonus_timer";

        private Timing.LongRunningTimer dailyBonusTimer;
        public bool isDailyBonusReady
        {
            get
            {
                // Ready once the UNLOCK_LEVEL lock is passed and either no timer exists, fewer
                // than 24 h remain, or the timer has elapsed. If taken at 22:00, the timer is set
                // to 93600 s and turns ready after 2 h, when 86400 s remain.
                return Profile.main.CurrentLevelInfo.IsPassLockLevel(UNLOCK_LEVEL) && (dailyBonusTimer == null || dailyBonusTimer.secondsToEnd < DAILY_BONUS_TIME || dailyBonusTimer.elapsed);
            }
        }

        public bool isFirstBonus
        {
            get
            {
                // True while no timer is stored under TIMER_NAME, until TakeDailyBonus creates
                // one.
                return dailyBonusTimer == null;
            }
        }

        private List<IDailyBonusListener> listeners = new List<IDailyBonusListener>();

        public DailyBonusController()
        {
            dailyBonusTimer = InGameTimers.main.GetTimer(TIMER_NAME);
            // A stored timer that has already elapsed triggers the same profile reset as
            // OnElapsedCallback, here at construction.
            if (dailyBonusTimer != null && dailyBonusTimer.elapsed)
            {
                Profile.main.ResetDailyBonus();
            }
        }

        public void RegistratePushNotification()
        {
            // Schedules only while the bonus is still locked, that is while more than 24 h remain
            // on a running timer.
            if (dailyBonusTimer != null && !dailyBonusTimer.elapsed && dailyBonusTimer.secondsToEnd > DAILY_BONUS_TIME)
            {
                string title = LocalizationManager.GetTranslation("Notifications/DAILY_BONUS_NOTIFICATION_TITLE_1");
                string body = LocalizationManager.GetTranslation("Notifications/DAILY_BONUS_NOTIFICATION_1");
                // The reminder fires when the bonus unlocks, a full day before the timer ends.
                OneSignalManager.main.CreateLocalNotification(OneSignalManager.PushType.DailyBonusAvailable, body, title, dailyBonusTimer.secondsToEnd - DAILY_BONUS_TIME);
            }
        }

        public void AddListener(IDailyBonusListener listener)
        {
            if (!listeners.Contains(listener))
            {
                listeners.Add(listener);
                // The first listener starts the timer callbacks, and later listeners share them.
                if (listeners.Count == 1 && dailyBonusTimer != null)
                {
                    dailyBonusTimer.Run(OnTickCallback, OnElapsedCallback);
                }
            }
        }

        public void RemoveListener(IDailyBonusListener listener)
        {
            listeners.Remove(listener);
            // The last listener leaving stops the ticks, but the timer stays stored in
            // InGameTimers.
            if (listeners.Count == 0 && dailyBonusTimer != null)
            {
                dailyBonusTimer.Stop();
            }
        }

        public void TakeDailyBonus(RectTransform[] bonusIcons, bool isDoubleReward)
        {
            // Order matters: rewards are looked up from dailyBonusDay before
            // Profile.main.TakeDailyBonus runs, and the old timer is removed before a new one with
            // the same name is created.
            AddDailyBonus(bonusIcons, isDoubleReward);
            Profile.main.TakeDailyBonus();
            StopCurrentTimer();

            DateTime now = DateTime.Now;
            // Tomorrow at this time minus today's time of day is the next midnight, so this is the
            // seconds until midnight; at 22:00 it is 7200.
            float secondsBeforeEndDay = (float)(now.AddDays(1) - now.TimeOfDay - now).TotalSeconds;
            StartTimer(DAILY_BONUS_TIME + secondsBeforeEndDay);
        }

        private void StopCurrentTimer()
        {
            if (dailyBonusTimer != null)
            {
                dailyBonusTimer.Stop();
            }
            InGameTimers.main.RemoveTimer(TIMER_NAME);
        }

        private void AddDailyBonus(RectTransform[] bonusIcons, bool isDoubleReward)
        {
            int currentDay = Profile.main.dailyBonusDay;

            // Picks the entry whose Day is one above the stored day, so a stored day of 0 selects
            // Day 1.
            var bonuses = Core.Data.DataManager.Data.First<DDailyBonus>(b => b.day == currentDay + 1).reward;

            MetricaAnalyticsManager.main.SendDailyBonusEvent(bonuses);

            for (int i = 0; i < bonuses.Count; i++)
            {
                IDailyBonusReward bonus = DailyBonusRewardsFabric.Create(bonuses[i], isDoubleReward);
                bonus.Take("daily_reward");
                // bonusIcons needs an entry for each reward, in the same order. Each icon flies
                // toward its counter and is destroyed when the flight ends.
                RectTransform bonusIcon = bonusIcons[i];
                PopupController.main.effects.FlyReward(bonusIcon, bonus.typeForFly, 1f, () =>
                {
                    GameObject.Destroy(bonusIcon.gameObject);
                });
            }
        }

        private void StartTimer(float duration)
        {
            dailyBonusTimer = InGameTimers.main.CreateTimer(TIMER_NAME, duration);
            if (listeners.Count > 0)
            {
                dailyBonusTimer.Run(OnTickCallback, OnElapsedCallback);
            }

            RegistratePushNotification();
        }

        private void OnTickCallback(float timeLeftToEnd, float percentLeftToEnd)
        {
            // Under 24 h left means the bonus is available. Listeners are told from the end so one
            // can remove itself in OnTimeExpired without shifting those not yet called.
            if (timeLeftToEnd < DAILY_BONUS_TIME)
            {
                for (int i = listeners.Count - 1; i >= 0; i--)
                {
                    listeners[i].OnTimeExpired();
                }
                return;
            }

            // Counts down to unlock, not to timer end: 3725.5 s before unlock gives 1 h, 2 min, 5
            // s.
            float timeBeforeBonus = timeLeftToEnd - DAILY_BONUS_TIME;
            int hours = (int)(timeBeforeBonus / 3600f);
            int minutes = Mathf.FloorToInt((timeBeforeBonus - hours * 3600) / 60f);
            int seconds = Mathf.FloorToInt(timeBeforeBonus - hours * 3600 - minutes * 60);
            foreach (var listener in listeners)
            {
                listener.SetTime(hours, minutes, seconds);
            }
        }

        private void OnElapsedCallback()
        {
            // Reached only when the 24 h window passes without a take, since taking the bonus
            // replaces the timer.
            Profile.main.ResetDailyBonus();
        }
    }
}
