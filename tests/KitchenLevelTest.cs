using System;
using System.Collections.Generic;
using System.Reflection;
using Core;
using Game.Boosters;
using Game.Profiles;
using NUnit.Framework;
using Scripts.CraftIronSource;
using TMPro;
using UI;
using UnityEngine;
using UnityEngine.UI;

namespace Tests
{
    /// <summary>
    /// The kitchen level of <see cref="KitchenFixture"/> with what the popups, sounds and ads of a level lean on:
    /// booster items in the popups' lists, the ad manager the engine starts, the saved sound volumes.
    /// </summary>
    public abstract class KitchenLevelTest : KitchenFixture
    {
        [SetUp]
        public void LoadVolumes()
        {
            LoadSavedVolumes();
            Term("UI/KITCHEN_BUY_BOOSTER", "Buy {0}?");
        }

        [TearDown]
        public void RestoreAds()
        {
            IronSource.RewardedVideoAvailable = true;
            IronSource.RewardAmount = 100;
        }

        /// <summary>
        /// What the volume controller's static constructor does once per process (reflection can't run it again):
        /// no players yet, the saved volumes.
        /// </summary>
        protected static void LoadSavedVolumes()
        {
            var type = typeof(Game.Audio.SoundVolumeController);
            SetStatic(type, "sounds", new HashSet<Game.Audio.IKitchenSound>());
            SetStatic(type, "musics", new HashSet<Game.Audio.IKitchenMusic>());
            SetStatic(type, "sfxVolume", PlayerPrefs.GetFloat("SFX_VOLUME", 1));
            SetStatic(type, "musicVolume", PlayerPrefs.GetFloat("MUSIC_VOLUME", 1));
        }

        /// <summary>What the visitors of level 1 tell the level: the money they paid, then all five came and left.</summary>
        protected static void VisitorsServed(int money)
        {
            Messenger<int>.Broadcast("VISITOR_PAYED", money, MessengerMode.DONT_REQUIRE_LISTENER);
            for (var i = 0; i < 5; i++) Messenger.Broadcast("VISITOR_WAITS", MessengerMode.DONT_REQUIRE_LISTENER);
            for (var i = 0; i < 5; i++) Messenger.Broadcast("VISITOR_LEAVED", MessengerMode.DONT_REQUIRE_LISTENER);
        }

        /// <summary>The three in-level booster items of a popup's list, as its prefab holds them.</summary>
        protected static List<SelectableBoosterItem> BoosterItems(Component popup)
        {
            var items = (List<SelectableBoosterItem>)Get(popup, "boosterItems");
            foreach (var booster in new[] { Booster.NeatCooking, Booster.JazzBand, Booster.MasterChef })
            {
                var item = UI<Image>(booster.ToString(), popup.transform).gameObject.AddComponent<SelectableBoosterItem>();
                item.BoosterType = booster;
                Blank(item);
                ((TextMeshProUGUI)Get(item, "amountField")).text = "0";
                items.Add(item);
            }
            return items;
        }

        protected static bool Shown(Component owner, string field)
        {
            return ((GameObject)Get(owner, field)).activeSelf;
        }

        protected static void Unlock(Booster booster)
        {
            var locks = (BoosterLock)Get(Profile.main, "boosterLock");
            locks.neatCookingLock &= booster != Booster.NeatCooking;
            locks.jazzBandLock &= booster != Booster.JazzBand;
            locks.masterCheafLock &= booster != Booster.MasterChef;
        }

        /// <summary>The ad manager as the engine starts it once the first scene has loaded.</summary>
        protected static void StartAds()
        {
            foreach (var field in typeof(IronSourceEvents).GetFields(BindingFlags.Static | BindingFlags.NonPublic))
            {
                if (typeof(Delegate).IsAssignableFrom(field.FieldType)) field.SetValue(null, null);
            }
            SetStatic(typeof(CraftAdManager), "_instance", null);
            typeof(CraftAdManager).GetMethod("InitAdAfterLoadScene", BindingFlags.Static | BindingFlags.NonPublic).Invoke(null, null);
            Step(2);
        }
    }
}
