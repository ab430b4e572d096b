/*
 * A daily bonus popup. It lays out the day slots as past, active or locked from the profile's
 * dailyBonusDay, shows a countdown on the take button, and offers a video button that doubles the
 * reward. On each opening it subscribes to ad readiness and to the daily bonus controller, then
 * rebuilds the UI; closing removes both subscriptions. The controller drives the countdown through
 * SetTime and OnTimeExpired. Both take paths hand copies of the active day's icons to
 * TakeDailyBonus.
 */
using DG.Tweening;
using Core;
using Core.Data;
using Core.UI;
using Game;
using Game.Attempts;
using Game.DailyBonus;
using Game.Profiles;
using Scripts.CraftIronSource;
using System.Collections.Generic;
using System.Linq;
using Core.Analytics.Metrica;
using UnityEngine;
using UnityEngine.UI;
using UI.City.Store;
using UI.City.AttemtsRestore;

namespace UI.City.DailyBonus
{
    /// <summary>
    /// The daily bonus view. This popup call view DailyBonusDaySlot to update visual of one day.
    /// Visualize days and timer. Provide buttons actions: take, video.
    /// </summary>
    public class DailyBonusPopup : Core.UI.Popup, IDailyBonusListener
    {
        [Header("DailyBonusPopup Settings")]

        [SerializeField]
        [Tooltip("The list of the UI for one daily bonus day.")]
        private List<DailyBonusDaySlot> days;

        [SerializeField]
        [Tooltip("The prefab of one bonus field.")]
        private DailyBonusField bonusPrefab;

        [SerializeField]
        [Tooltip("The prefab of plus image for several bonuses.")]
        private GameObject plusImagePrefab;

        [SerializeField]
        [Tooltip("The take reward button.")]
        private Button takeButton;

        /// <summary>
        /// This one time bar shows either the countdown or a localized label on the take button.
        /// </summary>
        [SerializeField]
        [Tooltip("The text on the take button.")]
        private TimeBar takeButtonText;

        [SerializeField]
        [Tooltip("The double reward button. Plays video add on click.")]
        private Button videoRewardButton;

        protected override void InitUI()
        {
            onStartOpened += () => Notify("DAILY_BONUS_OPENED");
            
            // The ad-ready handler is attached on open and detached on close, which pairs the
            // subscription with the popup's visible time.
            onStartOpened += () => CraftAdManager.AdManager.onVideoRewardReady += OnVideoRewardReady;
            onClosed += () => CraftAdManager.AdManager.onVideoRewardReady -= OnVideoRewardReady;

            onStartOpened += () => Singleton<GameState>.main.dailyBonusController.AddListener(this);
            onClosed += () => Singleton<GameState>.main.dailyBonusController.RemoveListener(this);

            onStartOpened += UpdateUI;
        }

        private void OnVideoRewardReady(bool isReady)
        {
            // This always passes true for bonus activity, so the button becomes visible on any
            // readiness change. It is interactable only when the ready flag is set and an
            // OtherReward video exists.
            var isVideoActive = isReady && CraftAdManager.AdManager.HasRewardVideo(VideoRewardPlacements.OtherReward);
            SetVideoRewardButton(true, isVideoActive);
        }

        private void SetVideoRewardButton(bool isDailyBonusActive, bool isVideoReady)
        {
            // When the bonus is not active, the button is hidden and its interactable state is
            // left as it was.
            videoRewardButton.gameObject.SetActive(isDailyBonusActive);
            if (isDailyBonusActive)
                videoRewardButton.interactable = isVideoReady;
        }

        private void UpdateUI()
        {
            // A placeholder string is written first. It is replaced by the take label when ready;
            // otherwise the controller's SetTime calls overwrite it.
            takeButtonText.SetStringID("0:0:0");
            var isReady = Singleton<GameState>.main.dailyBonusController.isDailyBonusReady;
            if (isReady)
            {
                takeButtonText.SetStringID("DAILY_BONUS_TAKE");
            }

            takeButton.interactable = isReady;

            SetDaysSlots(isReady);

            SetVideoRewardButton(isReady, CraftAdManager.AdManager.HasRewardVideo(VideoRewardPlacements.OtherReward));
        }

        private void SetDaysSlots(bool isDailyBonusReady)
        {
            // For example, with dailyBonusDay 2, slots 0 and 1 are built and marked past, slot 2
            // is made active or locked, and slots 3 onward are locked. Locked slots past the
            // current one are never built here.
            var currentDay = Game.Profiles.Profile.main.dailyBonusDay;
            for (var i = 0; i < currentDay; ++i)
            {
                InitDaySlot(i);
                days[i].SetAsPastDay();
            }

            if (isDailyBonusReady)
                ActivateDay(currentDay);
            else
                days[currentDay].SetAsLockedDay();

            for (var i = currentDay + 1; i < days.Count; ++i)
            {
                days[i].SetAsLockedDay();
            }
        }

        private void InitDaySlot(int day)
        {
            // Data days are one-based, so slot index 0 reads the record whose day is 1.
            var dayData = DataManager.Data.First<DDailyBonus>(bonus => bonus.day == day + 1);
            // A built slot is reused. After UpdateAmountInUI, the slot reports itself as not
            // initialized, so it is rebuilt here on the next opening.
            if (!days[day].isInitialized)
            {
                days[day].InitDayUI(dayData, bonusPrefab, plusImagePrefab);
            }
        }

        private void ActivateDay(int day)
        {
            InitDaySlot(day);
            days[day].SetAsActiveDay();
        }

        /// <summary>
        /// Updates the time left on daily bonus button.
        /// </summary>
        /// <param name="hours">Hours.</param>
        /// <param name="minutes">Minutes.</param>
        /// <param name="seconds">Seconds.</param>
        public void SetTime(int hours, int minutes, int seconds)
		{
			takeButtonText.SetTime(hours, minutes, seconds);
		}

        /// <summary>
        /// Fires when the time has expired. The player can get bonus again.
        /// </summary>
        public void OnTimeExpired()
        {
            // The current day is built if needed and then marked active, even if it was shown
            // locked.
            ActivateDay(Profile.main.dailyBonusDay);

            takeButtonText.SetStringID("DAILY_BONUS_TAKE");
            takeButton.interactable = true;

            var isVideoAvailable = CraftAdManager.AdManager.HasRewardVideo(VideoRewardPlacements.OtherReward);
            SetVideoRewardButton(true, isVideoAvailable);

            // Once the bonus is ready, this popup stops receiving timer calls. The close handler
            // then repeats the removal.
            Singleton<GameState>.main.dailyBonusController.RemoveListener(this);
        }

        /// <summary>
        /// Fires when one clicks on Take button.
        /// </summary>
        public void OnTakeButton()
        {
            if (Singleton<GameState>.main.dailyBonusController.isDailyBonusReady)
            {
                // False means the reward is not doubled. The icons are fresh copies that the slot
                // instantiates next to the originals.
                Singleton<GameState>.main.dailyBonusController.TakeDailyBonus(GetActiveBonusIcons(), false);
                Close();
            }
        }

        private RectTransform[] GetActiveBonusIcons()
        {
            return days[Profile.main.dailyBonusDay].GetIconsForAnimation();
        }

        /// <summary>
        /// Fires when one clicks on Video button.
        /// </summary>
        public void OnDoubleButton()
        {
            if (Singleton<GameState>.main.dailyBonusController.isDailyBonusReady)
            {
                CraftAdManager.AdManager.PlayRewardVideo(VideoRewardPlacements.OtherReward, AfterShowRewardVideo);
            }
        }

        private void AfterShowRewardVideo(RewardVideoResult resultAdReward)
        {
            // A watched video multiplies the displayed amounts by 2; otherwise they are multiplied
            // by 1. Either way the bonus is taken, with WasVideo as the doubling flag, and the
            // icons are read after Close.
            days[Profile.main.dailyBonusDay].UpdateAmountInUI(resultAdReward.WasVideo ? 2 : 1);
            Close();
            Singleton<GameState>.main.dailyBonusController.TakeDailyBonus(GetActiveBonusIcons(), resultAdReward.WasVideo);
            if (!resultAdReward.WasVideo)
            {
                // A failed video still grants the normal bonus and then queues an explanatory
                // message. The watched-video analytics event is sent only on success.
                var message = PopupController.main.AddToQueue<MessagePopup>("message");
                message.UpdateUI("TRY_WATCH_REWARD_VIDEO_LATER", "CLOSE");
                return;
            }
            MetricaAnalyticsManager.main.SendVideoWatchedEvent(VideoReward.dailyBonus);
        }
    }
}
