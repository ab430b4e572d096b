using System;
using System.Reflection;
using Core;
using Core.Analytics.Metrica;
using Core.UI;
using Game;
using Game.Audio;
using Game.Tutorial;
using Game.Tutorial.Settings;
using NUnit.Framework;
using Scripts.CraftIronSource;
using Spine.Unity;
using UI.UIEffects;
using UnityEngine;
using UnityEngine.Purchasing;

namespace Tests
{
    /// <summary>
    /// The city scene's part that the store, purchases, daily bonus, lives and rate-us popups lean on:
    /// the served config data, a screen for the UI analytics, the popups under a PopupController,
    /// the GameState prefab and the ad manager the engine starts with the first scene.
    /// </summary>
    public abstract class CityServicesTest : GameTest
    {
        private Transform prefabShelf;

        [SetUp]
        public void StartCity()
        {
            LoadConfigData();
            Singleton<UIAnalyticsController>.main.AddScreen(new GameObject("CityHUD").transform);
        }

        [TearDown]
        public void ResetStandIns()
        {
            UnityPurchasing.testPaysPurchases = false;
            IronSource.RewardedVideoAvailable = true;
        }

        /// <summary>A template object outside the scene, as a prefab asset is.</summary>
        protected GameObject Prefab(string name)
        {
            if (prefabShelf == null)
            {
                prefabShelf = new GameObject("Prefabs").transform;
                prefabShelf.gameObject.SetActive(false);
            }
            var go = new GameObject(name);
            go.transform.SetParent(prefabShelf, false);
            return go;
        }

        /// <summary>A component on a new child object, set with the given field/value pairs.</summary>
        protected static T Child<T>(Component parent, params object[] fields) where T : Component
        {
            var go = new GameObject(typeof(T).Name);
            go.transform.SetParent(parent.transform, false);
            var component = go.AddComponent<T>();
            for (var i = 0; i + 1 < fields.Length; i += 2) Set(component, (string)fields[i], fields[i + 1]);
            return component;
        }

        /// <summary>
        /// The scene's PopupController holding the given popups (id, component, field/value pairs are set by
        /// the caller before this runs); it wakes with them, as the scene loads.
        /// </summary>
        protected static PopupController MakePopups(params Popup[] popups)
        {
            var root = new GameObject("Popups");
            root.SetActive(false);
            var controller = root.AddComponent<PopupController>();
            foreach (var popup in popups) popup.transform.SetParent(root.transform, false);
            root.SetActive(true);
            return controller;
        }

        /// <summary>A popup object (not yet under a controller) with its id and fields set as the prefab sets them.</summary>
        protected static T MakePopup<T>(string id, params object[] fields) where T : Popup
        {
            var popup = new GameObject(typeof(T).Name).AddComponent<T>();
            Set(popup, "id", id);
            for (var i = 0; i + 1 < fields.Length; i += 2) Set(popup, (string)fields[i], fields[i + 1]);
            return popup;
        }

        /// <summary>The GameState prefab (restaurant names as in GameConfigs) beside a TutorialController with empty settings.</summary>
        protected static GameState MakeGameState()
        {
            var tutorial = MakeInactive<TutorialController>("TutorialController", null, "blocksSettings", ScriptableObject.CreateInstance<TutorialBlocksSettings>());
            tutorial.gameObject.SetActive(true);
            var state = MakeInactive<GameState>("GameState", null, "RestaurantNames", new[] { "Pancakes", "Bakery" });
            state.gameObject.SetActive(true);
            return state;
        }

        /// <summary>
        /// The player leaves the game in the background for the given seconds and it is then started anew: the
        /// play-time clock saves its state on pause, the device's uptime at closing lies that far back, and the
        /// next start reads the saves and the served data again.
        /// </summary>
        protected void CloseGameFor(float seconds)
        {
            PlayerLoop.SendApplicationPause(true);
            var closeUptime = long.Parse(PlayerPrefs.GetString("CLOSE_UPTIME"));
            PlayerPrefs.SetString("CLOSE_UPTIME", (closeUptime - (long)(seconds * 1000)).ToString());
            PlayerLoop.Reset();
            ResetGameStatics();
            LoadConfigData();
            Singleton<UIAnalyticsController>.main.AddScreen(new GameObject("CityHUD").transform);
        }

        /// <summary>The scene's fly effects: target points on a canvas, a heart prefab, no curves.</summary>
        protected FlyingTweenFabric MakeEffects()
        {
            var effects = MakeInactive<FlyingTweenFabric>("Effects", null);
            foreach (var curves in new[] { "curvasToPlayBtn", "curvasToCenterScreen", "curvasToQuestBookBtn", "curveToOffScreen", "curveToCompleteBtn" })
                Set(effects, curves, new BezierCurve[0]);
            Set(effects, "starAnimation", Child<SkeletonGraphic>(effects));
            foreach (var point in new[] { "uiCanvas", "coinsImageTransform", "gemsImageTransform", "_heartBarImage", "playButton", "_starBarImage" })
                Set(effects, point, Child<RectTransform>(effects));
            Set(effects, "heartPrefab", Prefab("Heart").AddComponent<RectTransform>().gameObject);
            effects.gameObject.SetActive(true);
            return effects;
        }

        /// <summary>
        /// The ad manager as the engine starts it on the first scene load, with the "GameSounds" prefab the
        /// sound controller comes from; the stand-in's SDK events are cleared of earlier tests' managers.
        /// </summary>
        protected void StartAds()
        {
            foreach (var field in typeof(IronSourceEvents).GetFields(BindingFlags.Static | BindingFlags.NonPublic))
            {
                if (typeof(Delegate).IsAssignableFrom(field.FieldType)) field.SetValue(null, null);
            }
            var sounds = Prefab("GameSounds");
            sounds.AddComponent<AudioSource>();
            var audioPack = ScriptableObject.CreateInstance<KitchenAudioPack>();
            ((ISerializationCallbackReceiver)audioPack).OnAfterDeserialize();
            Set(sounds.AddComponent<KitchenSoundController>(), "audioPack", audioPack);
            Resources.Register("GameSounds", sounds);
            typeof(CraftAdManager).GetMethod("InitAdAfterLoadScene", BindingFlags.Static | BindingFlags.NonPublic).Invoke(null, null);
            Step(2);
        }
    }
}
