using Core;
using Game.DailyBonus;
using TMPro;
using UnityEngine;

namespace UI.City.DailyBonus
{
    /// <summary>
    /// Timer that visualize the left time before new daily bonus. 
    /// </summary>
    public class DailyBonusTimer : MonoBehaviour, IDailyBonusListener
    {
        [Tooltip("The time bar that visualize time left.")]
        public TimeBar timeBar;
        
        private void OnEnable()
        {
            timeBar.SetStringID("00:00");
            // Checked before subscribing, because an already-ready bonus gives no expiry event to
            // this new listener.
            if (Singleton<Game.GameState>.main.dailyBonusController.isDailyBonusReady)
            {
                OnTimeExpired();
            }
            
            Singleton<Game.GameState>.main.dailyBonusController.AddListener(this);
        }

        private void OnDisable()
        {
            // Guards against the game state being torn down first when disabling on scene unload.
            if (Singleton<Game.GameState>.main != null && Singleton<Game.GameState>.main.dailyBonusController != null)
                Singleton<Game.GameState>.main.dailyBonusController.RemoveListener(this);
        }

        /// <summary>
        /// Sets the time to the timer.
        /// </summary>
        /// <param name="hours">Hours.</param>
        /// <param name="minutes">Minutes.</param>
        /// <param name="seconds">Seconds.</param>
        public void SetTime(int hours, int minutes, int seconds)
        {
            // Rounds up to whole minutes so the display never shows less time than remains: 1h 59m
            // 30s becomes 2h 0m.
            if (seconds > 0)
                ++minutes;
            
            if (minutes >= 60)
            {
                ++hours;
                minutes -= 60;
            }
            
            timeBar.SetTime(hours, minutes, 0);
        }

        /// <summary>
        /// Fires when the time has expired.
        /// </summary>
        public void OnTimeExpired() 
        {
            timeBar.SetStringID("DAILY_BONUS_READY");
        }
    }
}
