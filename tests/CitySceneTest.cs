/*
 * Assembles the city scene by hand for the HUD and popup tests. SetUp clears the version-check and
 * localization statics and registers a GlobalSettings with short popup timings. Tests then call
 * LoadGame, MakeCanvas, AddPopup or AddStartLevelPopup, StartPopups and MakeHud in that order.
 * Each object is created inactive, its fields are filled, and only then is it activated, so its
 * startup code sees a wired object. Logged exceptions are gathered into errors so a test can
 * assert none occurred.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using BE;
using Game.Boosters;
using UI;
using UI.City;
using UI.City.DailyBonus;
using UnityEngine.UI;
using Core.UI;
using Game;
using Game.Audio;
using Game.Kitchen;
using Game.Tutorial;
using Game.Tutorial.Settings;
using Game.VersionChecker;
using I2.Loc;
using NUnit.Framework;
using TMPro;
using UnityEngine;

namespace Tests
{
    /// <summary>
    /// The city scene's objects for the arrival, HUD, start-level and settings tests: config data, the GameState,
    /// tutorial and sound prefabs, and a canvas with the PopupController and the popups a test asks for.
    /// </summary>
    public abstract class CitySceneTest : GameTest
    {
        /// <summary>
        /// Cleared at every SetUp, so it only holds messages from the current test.
        /// </summary>
        protected readonly List<string> errors = new List<string>();
        protected Transform canvas;
        protected PopupController popups;

        [SetUp]
        public void ListenForErrors()
        {
            errors.Clear();
            // Subscribed here and removed in TearDown; without the removal each test would add
            // another handler and copy every message into an old list.
            Application.logMessageReceived += OnLog;
            // The version check's statics load once per process.
            SetStatic(typeof(VersionCheckerHelper), "gotUpdateInfo", false);
            SetStatic(typeof(VersionCheckerHelper), "handlerCheckUpdates", null);
            var settings = ScriptableObject.CreateInstance<GlobalSettings>();
            // Popup scale and fade times of a tenth of a second or less let the popups finish
            // within a few steps.
            settings.uiSettings = new UISettings { popupScalingTime = 0.1f, popupFadeOutTime = 0.05f, playButtonAnimationDelay = 3f };
            settings.boostersUnlockLevel = "2";
            Resources.Register("GlobalSettings", settings);
            // A fresh source each test means Term always writes into Sources[0], and no term leaks
            // between tests.
            LocalizationManager.Sources = new List<LanguageSourceData> { new LanguageSourceData() };
            // Clearing the cached language stops a language chosen in an earlier test from
            // carrying over.
            SetStatic(typeof(LocalizationManager), "currentLanguage", null);
            SetStatic(typeof(LocalizationManager), "currentLanguageCode", null);
        }

        [TearDown]
        public void StopListening()
        {
            Application.logMessageReceived -= OnLog;
        }

        private void OnLog(string message, string stack, LogType type)
        {
            // Warnings and errors are ignored; only exceptions count as failures.
            if (type == LogType.Exception) errors.Add(message);
        }

        /// <summary>Config data, then the prefabs GameState reaches: tutorial controller, GameState, game sounds.</summary>
        protected void LoadGame()
        {
            LoadConfigData();
            // The tutorial controller is created and activated before GameState, which reaches it.
            MakeInactive<TutorialController>("TutorialController", null, "blocksSettings", ScriptableObject.CreateInstance<TutorialBlocksSettings>()).gameObject.SetActive(true);
            MakeInactive<GameState>("GameState", null, "RestaurantNames", new[] { "Pancakes", "Bakery" }, "unlockData", new List<KitchenUIData>()).gameObject.SetActive(true);
            var pack = ScriptableObject.CreateInstance<KitchenAudioPack>();
            // The deserialization callback runs by hand because an instance created in code never
            // receives it.
            pack.OnAfterDeserialize();
            MakeInactive<KitchenSoundController>("GameSounds", null, "audioPack", pack).gameObject.SetActive(true);
        }

        /// <summary>The canvas and its popup controller; popups are added by <see cref="AddPopup{T}"/> before <see cref="StartPopups"/>.</summary>
        protected void MakeCanvas()
        {
            canvas = new GameObject("Canvas", typeof(RectTransform), typeof(Canvas)).transform;
            // The controller stays inactive until StartPopups, so every popup added by AddPopup is
            // already its child when it wakes.
            popups = MakeInactive<PopupController>("PopupController", canvas);
        }

        protected T AddPopup<T>(string id, params object[] fields) where T : Popup
        {
            var popup = MakeInactive<T>(typeof(T).Name, popups.transform, fields);
            Set(popup, "id", id);
            Set(popup, "animatorType", PopupAnimationType.Simple);
            return popup;
        }

        protected void StartPopups()
        {
            popups.gameObject.SetActive(true);
        }

        /// <summary>The start-level popup with its goal bar, conditions bar and the three pre-level booster items.</summary>
        protected StartLevelPopup AddStartLevelPopup()
        {
            var popup = AddPopup<StartLevelPopup>("startLevel");
            var goal = Make<GoalBar>("GoalBar", popup.transform);
            goal.goalValue = Text(goal.transform);
            goal.goalIcon = Make<Image>("Icon", goal.transform);
            goal.moneySprite = Sprite.Create(new Texture2D(10, 10), new Rect(0, 0, 10, 10), Vector2.zero);
            var conditions = Make<ConditionsBar>("Conditions", popup.transform);
            conditions.conditionIcon = Make<Image>("Icon", conditions.transform);
            var items = new List<SelectableBoosterItem>();
            // Each booster gets a SelectableBoosterItem on an Image object, with its amount text
            // and four icon children named after their fields.
            foreach (var booster in new[] { Booster.NeatCooking, Booster.JazzBand, Booster.MasterChef })
            {
                var item = Make<Image>(booster.ToString(), popup.transform).gameObject.AddComponent<SelectableBoosterItem>();
                item.BoosterType = booster;
                Set(item, "amountField", Text(item.transform));
                foreach (var icon in new[] { "amountIcon", "addIcon", "inUseIcon", "lockIcon" }) Set(item, icon, Child(item.transform, icon));
                items.Add(item);
            }
            // The grade visualizer is a non-public nested type, so it is built through reflection.
            // If that type is renamed, GetNestedType returns null and Activator throws.
            var grade = Activator.CreateInstance(typeof(StartLevelPopup).GetNestedType("RecomendedGradeVisualizer", BindingFlags.NonPublic));
            Set(grade, "_upgradeAlert", Child(popup.transform, "UpgradeAlert"));
            Set(grade, "_upgradeText", Text(popup.transform, "UpgradeText"));
            Set(popup, "_gradeRecomended", grade);
            Set(popup, "levelLabel", Text(popup.transform, "Level"));
            Set(popup, "goalBar", goal);
            Set(popup, "timeIcon", Child(popup.transform, "TimeIcon"));
            Set(popup, "conditionsBar", conditions);
            Set(popup, "boosterItems", items);
            return popup;
        }

        /// <summary>The HUD with its counters, version button, Play button and daily bonus timer.</summary>
        protected CityHUD MakeHud()
        {
            var hud = MakeInactive<CityHUD>("CityHUD", canvas);
            // Each counter's "textMesh" field gets its own text child, which the tests' Counter
            // helper reads back.
            foreach (var counter in new[] { "coinsAmount", "gemsAmount", "starsAmount" })
            {
                var number = Make<TextMeshBENumber>(counter, hud.transform);
                Set(number, "textMesh", Text(number.transform));
                Set(hud, counter, number);
            }
            Set(hud, "newVersionButton", Child(hud.transform, "NewVersionButton"));
            var play = Make<Image>("PlayBtn", hud.transform).gameObject.AddComponent<PlayButton>();
            Text(play.transform);
            var timer = Make<DailyBonusTimer>("DailyBonusTimer", hud.transform);
            timer.timeBar = Make<TimeBar>("TimeBar", timer.transform);
            Text(timer.timeBar.transform);
            return hud;
        }

        /// <summary>Puts a term into the localization source, as the game's sheet holds it.</summary>
        protected static void Term(string term, string text, string language = "en")
        {
            var terms = LocalizationManager.Sources[0].terms;
            // The first write of a term creates its per-language map; later writes only replace
            // one language. For example, Term("UI/LEVEL", "Level {0}") sets
            // terms["UI/LEVEL"]["en"].
            if (!terms.ContainsKey(term)) terms[term] = new Dictionary<string, string>();
            terms[term][language] = text;
        }

        protected static TextMeshProUGUI Text(Transform parent, string name = "Text")
        {
            return Make<TextMeshProUGUI>(name, parent);
        }

        protected static GameObject Child(Transform parent, string name)
        {
            var go = new GameObject(name);
            // Passing false keeps the child's local position rather than its world position.
            go.transform.SetParent(parent, false);
            return go;
        }
    }
}
