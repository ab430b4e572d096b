/*
 * Keeps the city screen's heart counter and restore timer in step with the attempts system. It
 * registers itself as the attempts view listener in Start and unregisters in OnDestroy, and
 * between those calls the attempts controller pushes totals and timer ticks into it. Counts go to
 * the text label and timer ticks go to the time bar.
 */
using System;
using Core;
using Game;
using Game.Attempts;
using Game.Boosters;
using Game.Dialogs;
using I2.Loc;
using TMPro;
using UI.City;
using UI.City.QuestBook;
using UI.City.Store;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using Random = UnityEngine.Random;

namespace UI.City
{
    [RequireComponent(typeof(RectTransform))]
    public class HeartBar : MonoBehaviour, IAttemptsViewListener, ITimerListener
    {
        [Tooltip("Used to show how many times required to restore the next heart.")]
        [SerializeField] private TimeBar timeBar;
        [Tooltip("Used to show ammount of user life")]
        [SerializeField] private TextMeshProUGUI heartAmmountText;
        
        private void Start()
        {
            GameState.main.AttemptsController.SetAttemptViewListener(this);
        }

        private void OnDestroy()
        {
            // GameState can already be gone during teardown, so unregistering is skipped in that
            // case.
            if (GameState.main != null)
                GameState.main.AttemptsController.RemoveListener(this);
        }
         public void RemoveOneHeart(int currentHeartAmount)
        {
            // Shows the profile's stored total, not the argument passed in.
            heartAmmountText.text = Game.Profiles.Profile.main.totalAttempts.ToString();
        }

        public void OnTimerTick(int minutes, int seconds)
        {
            // The first argument is always 0 here; only minutes and seconds come from the tick.
            timeBar.SetTime(0, minutes, seconds);
        }

        public void SetTotalAttempts(int totalAttempts)
        {
            heartAmmountText.text = totalAttempts.ToString();
            // Only an exact match with MAX_ATTEMPTS switches the time bar to the "full" string.
            // Any other total leaves whatever the time bar last showed.
            if (totalAttempts == Game.Profiles.Profile.MAX_ATTEMPTS)
            {
                timeBar.SetStringID("ATTEMTPS_FULL");
            }
        }      
    }
}
