/*
 * Counts a level down in whole seconds on a coroutine hosted by LevelController, passing each
 * remaining value to the tick callback and calling the end callback at zero. While running it is
 * registered with PauseHandler, and seconds that pass while paused are not counted, so pausing
 * extends the level. Start uses counterParameter for the first run and additionalValue after a
 * continue.
 */
using System;
using System.Collections;
using Core;
using Game.Boosters;
using Game.Profiles;
using UnityEngine;

namespace Game.Levels
{
    public class TimerLevelCounter : LevelCounter, IPausable
    {
        public override Booster continueBoosterType => Booster.MoreTime;
        public override string boosterHeaderId => "TIME_IS_OVER";
        public override string boosterDescription => $"+{additionalValue} seconds";
        /// <summary>
        /// True when the profile owns at least one MoreTime booster.
        /// </summary>
        public override bool hasContinueBooster => Profile.main.GetTotalBoostersOf(continueBoosterType) > 0;
        public override string failString => "Timer was expired.";

        private Coroutine timeCoroutine;
        private bool isPaused = false;

        public override void Start(LevelController levelController, Action<int> OnTickCallback, Action OnEndCallback, bool additional)
        {
            timeCoroutine = levelController.StartCoroutine(TimerCoroutine(OnTickCallback, OnEndCallback, additional ? additionalValue : counterParameter));
            PauseHandler.RegisterPausable(this);
            Notify("TIME_COUNTER");
        }

        /// <summary>
        /// Stop tolerates a counter that is not running: a null handle skips StopCoroutine, and
        /// unregistering still runs.
        /// </summary>
        public override void Stop(LevelController levelController)
        {
            if (timeCoroutine != null)
            {
                levelController.StopCoroutine(timeCoroutine);
            }

            timeCoroutine = null;
            PauseHandler.UnregisterPausable(this);
        }

        /// <summary>
        /// With a timerValue of 3, the callbacks report 2, 1 and 0 at one-second steps, then the
        /// end callback fires. A value of 0 or less calls the end callback as soon as the coroutine
        /// starts, with no ticks.
        /// </summary>
        private IEnumerator TimerCoroutine(Action<int> OnTickCallback, Action OnEndCallback, int timerValue)
        {
            int currentCounter = timerValue;
            while (currentCounter > 0)
            {
                yield return new WaitForSeconds(1);
                if (isPaused == false)
                {
                    OnTickCallback.Invoke(--currentCounter);
                }
            }

            OnEndCallback.Invoke();
        }

        public void OnPause()
        {
            isPaused = true;
        }

        public void OnResume()
        {
            isPaused = false;
        }
    }
}
