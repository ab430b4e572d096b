/*
 * Tests the rate-us flow in two ways: through the game state and popup in the city, and directly
 * on the saved RateUsData counters. MakeRateUsPopup builds the popup with five star buttons and an
 * exit button and registers it, and ArriveInCity asks the checker and runs frames so a due popup
 * can open. One test checks that the fifth won level shows the popup and that a top mark stops it
 * even after a restart. The other checks the ten-level wait after a dismissal and that asking
 * stops after enough dismissals.
 */
using Core;
using Core.UI;
using Game;
using Game.Profiles;
using NUnit.Framework;
using UI.City;
using UnityEngine;
using UnityEngine.UI;

namespace Tests
{
    public class RateUsTests : CityServicesTest
    {
        private RateUsPopup popup;
        private Button[] stars;

        /// <summary>The rate-us popup with its five star buttons and the exit button for a low mark.</summary>
        private void MakeRateUsPopup()
        {
            popup = MakePopup<RateUsPopup>("rateUs", "windowText", new GameObject("Text").AddComponent<I2.Loc.Localize>());
            var starsParent = Child<RectTransform>(popup);
            stars = new Button[5];
            // All five stars share one parent, which the popup gets as "btnsParent"; stars[4] is
            // the fifth star, the high mark the first test clicks.
            for (var i = 0; i < stars.Length; i++) stars[i] = Child<Button>(starsParent);
            Set(popup, "btnsParent", starsParent.transform);
            Set(popup, "exitBtn", Child<RectTransform>(popup).gameObject);
            MakePopups(popup);
        }

        /// <summary>The city after a level: CityAutoBehaviour.Start asks the checker.</summary>
        private void ArriveInCity()
        {
            Singleton<GameState>.main.RateUs.TryShowPopup(PopupController.main);
            Step(10);
        }

        [Test]
        public void ThePopupComesAfterFiveWonLevelsAndAHighMarkIsRemembered()
        {
            var state = MakeGameState();
            MakeRateUsPopup();
            for (var i = 0; i < 4; i++)
            {
                state.WinLevel();
                ArriveInCity();
            }
            // Four wins are one short of the threshold, so the popup must still be hidden.
            Assert.IsFalse(popup.gameObject.activeSelf);
            state.WinLevel();
            ArriveInCity();
            Assert.IsTrue(popup.gameObject.activeSelf);

            // The fifth star is a high mark; the popup then has up to 30 frames to close itself.
            popup.ClickRatBtn(stars[4]);
            StepUntil(() => !popup.gameObject.activeSelf, 30);

            // The game closes and a new game state is built; the ten wins that follow show nothing
            // only if the high mark outlived the restart.
            CloseGameFor(0);
            state = MakeGameState();
            MakeRateUsPopup();
            for (var i = 0; i < 10; i++)
            {
                state.WinLevel();
                ArriveInCity();
            }
            Assert.IsFalse(popup.gameObject.activeSelf);
        }

        [Test]
        public void ALowMarkOrNoMarkAsksAgainTenLevelsLaterUntilIgnoredTooOften()
        {
            var data = new ObjectFileReader<RateUsData>().ReadData();
            for (var i = 0; i < 5; i++) data.PlayerFinishLevel();
            Assert.IsTrue(data.NeedShow);
            // Drop(false) dismisses without a high mark: nine finished levels leave NeedShow false
            // and the tenth sets it again.
            data.Drop(false);
            for (var i = 0; i < 9; i++) data.PlayerFinishLevel();
            Assert.IsFalse(data.NeedShow);
            data.PlayerFinishLevel();
            Assert.IsTrue(data.NeedShow);

            // Shows two to six each end in a dismissal followed by ten levels; after the sixth
            // dismissal ten levels no longer bring the popup back.
            for (var shown = 2; shown <= 6; shown++)
            {
                data.Drop(false);
                for (var i = 0; i < 10; i++) data.PlayerFinishLevel();
            }
            Assert.IsFalse(data.NeedShow);
        }
    }
}
