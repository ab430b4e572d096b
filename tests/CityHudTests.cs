/*
 * Builds a city scene through the CitySceneTest helpers and checks what the HUD's Play button
 * leads to. One test adds coins, clicks Play, then reads the coin counter and the start-level
 * popup's label, goal and time icon. The other sets the END_GAME pref and expects the end-game
 * popup to open instead of the start-level popup.
 */
using Core.UI;
using Game.Profiles;
using NUnit.Framework;
using TMPro;
using UI;
using UI.City;
using UnityEngine;

namespace Tests
{
    /// <summary>City HUD and the start-level popup: counters, Play and what it opens.</summary>
    public class CityHudTests : CitySceneTest
    {
        private CityHUD hud;
        private StartLevelPopup startLevel;

        /// <summary>
        /// The order matters: both popups must be added before StartPopups wakes the controller.
        /// The HUD is wired while inactive and only then switched on. The "UI/LEVEL" term is what
        /// turns the label into "Level 1".
        /// </summary>
        private void BuildCity()
        {
            LoadGame();
            MakeCanvas();
            startLevel = AddStartLevelPopup();
            AddPopup<EndGamePopup>("endGame");
            StartPopups();
            hud = MakeHud();
            hud.gameObject.SetActive(true);
            Term("UI/LEVEL", "Level {0}");
        }

        private string Counter(string name)
        {
            // Reads the text of the TextMeshProUGUI that MakeHud set as the "textMesh" field of
            // the named counter.
            return ((TextMeshProUGUI)Get(Get(hud, name), "textMesh")).text;
        }

        [Test]
        public void CountersFollowTheResourcesAndPlayShowsTheLevelGoal()
        {
            BuildCity();
            Step();
            // The starting total is taken first, so the assertion is relative: a start of 100
            // coins must show "140" after the change.
            var coins = UserResources.main.totalCoins;

            UserResources.main.ChangeCurrencyAmount(Currency.Coins, 40, true);
            hud.GetComponentInChildren<PlayButton>().OnPointerClick(null);
            Step(30);

            Assert.AreEqual((coins + 40).ToString(), Counter("coinsAmount"));
            Assert.IsTrue(startLevel.gameObject.activeSelf);
            Assert.AreEqual("Level 1", ((TextMeshProUGUI)Get(startLevel, "levelLabel")).text);
            Assert.AreEqual("30", ((GoalBar)Get(startLevel, "goalBar")).goalValue.text);
            Assert.IsFalse(((GameObject)Get(startLevel, "timeIcon")).activeSelf);
            // Holds only if no exception was logged while the HUD and the popup ran.
            CollectionAssert.IsEmpty(errors);
        }

        [Test]
        public void PlayOpensTheEndGamePopupWhenEveryLevelIsDone()
        {
            BuildCity();
            // The flag is set before the first Step, so the HUD already sees level play as
            // finished.
            PlayerPrefs.SetInt("END_GAME", 1);
            Step();

            hud.TryOpenStartLevelPopup();
            Step(30);

            Assert.IsTrue(popups.GetPopUpWindow<EndGamePopup>().gameObject.activeSelf);
            Assert.IsFalse(startLevel.gameObject.activeSelf);
        }
    }
}
