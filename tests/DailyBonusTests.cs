using System;
using System.Collections.Generic;
using Core;
using Core.UI;
using Game;
using Game.Profiles;
using NUnit.Framework;
using TMPro;
using UI;
using UI.City.DailyBonus;
using UnityEngine;
using UnityEngine.UI;

namespace Tests
{
    public class DailyBonusTests : CityServicesTest
    {
        private GameState state;
        private DailyBonusPopup popup;

        /// <summary>The city after level 2 is passed: GameState, ads, fly effects, the icons bundle and the daily bonus popup.</summary>
        private void MakeCity()
        {
            state = MakeGameState();
            StartAds();
            MakeEffects();
            var icons = ScriptableObject.CreateInstance<IconsCollection>();
            icons.DailyBonusIcons = new List<Sprite>();
            Set(Singleton<IconsCollectionProvider>.main, "_collection", icons);

            popup = MakePopup<DailyBonusPopup>("dailyBonus");
            var days = new List<DailyBonusDaySlot>();
            // Three day slots, each with its lock, checkmark and reward parent.
            for (var i = 0; i < 3; i++)
            {
                var day = Child<DailyBonusDaySlot>(popup);
                day.lockedImage = Child<RectTransform>(day).gameObject;
                day.checkmark = Child<RectTransform>(day).gameObject;
                day.bonusParent = Child<RectTransform>(day);
                days.Add(day);
            }
            var field = Prefab("BonusField").AddComponent<DailyBonusField>();
            Set(field, "dailyBonusIcon", Child<Image>(field));
            Set(field, "dailyBonusCoinsAmount", Child<TextMeshProUGUI>(field));
            Set(field, "dailyBonusBoostersAmount", Child<TextMeshProUGUI>(field));
            Set(field, "glow", Child<RectTransform>(field).gameObject);
            var takeText = Child<TimeBar>(popup);
            Set(takeText, "_textTime", Child<TextMeshProUGUI>(takeText));
            Set(popup, "days", days);
            Set(popup, "bonusPrefab", field);
            Set(popup, "plusImagePrefab", Prefab("Plus"));
            Set(popup, "takeButton", Child<Button>(popup));
            Set(popup, "takeButtonText", takeText);
            Set(popup, "videoRewardButton", Child<Button>(popup));
            MakePopups(popup);
        }

        /// <summary>The HUD's daily bonus button (CityHUD.OnOpenDailyBonus).</summary>
        private void OpenPopup()
        {
            // Opened outside the popup queue, as the HUD button does.
            PopupController.main.OpenOutOfQueue<DailyBonusPopup>("dailyBonus");
            StepUntil(() => popup.gameObject.activeSelf, 30);
            Step(10);
        }

        /// <summary>
        /// Local time, so the bonus day turns at the device's midnight.
        /// </summary>
        private static double SecondsToMidnight => (DateTime.Today.AddDays(1) - DateTime.Now).TotalSeconds;

        [Test]
        public void TheDaysRewardIsDoubledAfterARewardedVideoAndTheNextWaitsForTheNextDay()
        {
            MakeCity();
            state.WinLevel();
            OpenPopup();

            // Read before and after the reward, so the bounds bracket the moment the timer was
            // set, with 1 s to spare. At 22:00 the duration is about 86400 + 7200 = 93600 s.
            var before = SecondsToMidnight;
            popup.OnDoubleButton();
            StepUntil(() => Profile.main.dailyBonusDay == 1, 120);
            var after = SecondsToMidnight;

            Assert.AreEqual(200, UserResources.main.totalCoins);
            Assert.IsFalse(state.dailyBonusController.isDailyBonusReady);
            var duration = InGameTimers.main.GetTimer("daily_bonus_timer").duration;
            Assert.That(duration, Is.InRange(24 * 3600 + after - 1, 24 * 3600 + before + 1));
        }

        [Test]
        public void TheStreakGoesOnAfterMidnightAndIsLostWhenADayIsMissed()
        {
            MakeCity();
            state.WinLevel();
            OpenPopup();
            popup.OnTakeButton();
            Step(60);
            Assert.AreEqual(150, UserResources.main.totalCoins);

            // Reopened a minute after midnight: the next day, so the streak goes on.
            CloseGameFor((float)SecondsToMidnight + 60);
            MakeCity();
            Assert.IsTrue(state.dailyBonusController.isDailyBonusReady);
            OpenPopup();
            popup.OnTakeButton();
            Step(60);
            Assert.AreEqual(2, Profile.main.dailyBonusDay);
            Assert.AreEqual(27, UserResources.main.totalGems);

            // A minute past the midnight after next: one whole day is missed, so the streak starts
            // over at day 0.
            CloseGameFor((float)SecondsToMidnight + 24 * 3600 + 60);
            MakeCity();
            Assert.AreEqual(0, Profile.main.dailyBonusDay);
            Assert.IsTrue(state.dailyBonusController.isDailyBonusReady);
        }
    }
}
