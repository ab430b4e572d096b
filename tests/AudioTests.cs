/*
 * Drives the kitchen sound controller through a city start, a kitchen start, the sound settings
 * popup and rewarded videos, then checks the clips, volumes and playing state of its audio
 * sources. Clip puts a keyed clip into the sound pack before anything plays. StartCity must run
 * before any check, since it saves the volumes, has them read, starts the city theme and captures
 * the sources. The asserts read source 0 as the music and sources 1 and 2 as the effects.
 */
using System;
using Core;
using Game.Audio;
using NUnit.Framework;
using Scripts.CraftIronSource;
using UI.Kitchen;
using UnityEngine;
using UnityEngine.UI;

namespace Tests
{
    public class AudioTests : KitchenLevelTest
    {
        private AudioSource[] sources;

        /// <summary>A clip of the game's sound pack, under its key.</summary>
        private static AudioClip Clip(string key)
        {
            var pack = (KitchenAudioPack)Get(Resources.Load<GameObject>("GameSounds").GetComponent<KitchenSoundController>(), "audioPack");
            // An empty clip made through Activator with non-public constructors allowed; the tests
            // only compare it by reference, with AreSame or ==, so it needs no sample data.
            var clip = (AudioClip)Activator.CreateInstance(typeof(AudioClip), true);
            clip.name = key;
            pack.gameSounds.Add(new KitchenAudioPack.KitchenSound { key = key, clip = clip });
            // Called by hand after the list grows, so the pack handles the added sound as it
            // handles the list it loaded with.
            pack.OnAfterDeserialize();
            return clip;
        }

        /// <summary>The saved volumes, read as the program starts, then the city wakes the game's sounds.</summary>
        private void StartCity(float music, float sfx)
        {
            Set(Resources.Load<GameObject>("GameSounds").GetComponent<KitchenSoundController>(), "_fadeDuration", 0.3f);
            PlayerPrefs.SetFloat("MUSIC_VOLUME", music);
            PlayerPrefs.SetFloat("SFX_VOLUME", sfx);
            // The prefs are written first so LoadSavedVolumes finds the values to apply; e.g.
            // StartCity(0.4f, 0.6f) leaves the music source at 0.4 and both effect sources at 0.6.
            LoadSavedVolumes();
            // What CityAutoBehaviour.Awake does.
            Singleton<KitchenSoundController>.main.PlayAmbientMusic(SoundPlayKeys.DEFAULT_THEME);
            sources = Singleton<KitchenSoundController>.main.GetComponents<AudioSource>();
        }

        [Test]
        public void TheCityThemeGivesWayToTheKitchenThemeAtTheSavedVolumes()
        {
            var cityTheme = Clip("DEFAULT_THEME");
            var kitchenTheme = Clip("PANCAKES_THEME");
            StartCity(0.4f, 0.6f);
            StepUntil(() => sources[0].isPlaying, 100);
            Assert.AreSame(cityTheme, sources[0].clip);
            Assert.AreEqual(0.4f, sources[0].volume);

            StartKitchen();
            StepUntil(() => sources[0].clip == kitchenTheme, 100);
            Assert.IsTrue(sources[0].isPlaying);
            Assert.AreEqual(0.4f, sources[0].volume);
            Assert.AreEqual(0.6f, sources[1].volume);
            Assert.AreEqual(0.6f, sources[2].volume);

            // Thirty served visitors end the level, and once the victory popup is open the music
            // source has stopped.
            VisitorsServed(30);
            Opened<VictoryPopup>();
            Assert.IsFalse(sources[0].isPlaying);
        }
    
        [Test]
        public void TheSettingsSlidersSetEveryVolumeAtOnceAndCancelPutsThemBack()
        {
            Clip("DEFAULT_THEME");
            StartCity(1f, 1f);
            Step(20);
            var settings = MakeInactive<SoundSettingsGUI>("SoundSettings", null, "sfxSlider", Make<Slider>(), "musicSlider", Make<Slider>());
            settings.gameObject.SetActive(true);
            Step();

            settings.musicSlider.value = 0.2f;
            settings.sfxSlider.value = 0.3f;
            // No Step runs between the slider changes and this check, so each slider applies its
            // value to the sources at once: music 0.2 to source 0, effects 0.3 to sources 1 and 2.
            Assert.AreEqual(new[] { 0.2f, 0.3f, 0.3f }, Array.ConvertAll(sources, s => s.volume));
            settings.OnClickCancel();
            Assert.AreEqual(new[] { 1f, 1f, 1f }, Array.ConvertAll(sources, s => s.volume));
            Assert.AreEqual(1f, PlayerPrefs.GetFloat("MUSIC_VOLUME"));
            Assert.IsFalse(settings.gameObject.activeSelf);

            // Destroyed sounds hear neither the volume nor the pause.
            UnityEngine.Object.Destroy(Singleton<KitchenSoundController>.main.gameObject);
            Step();
            settings.musicSlider.value = 0.2f;
            Game.PauseHandler.Pause();
            Assert.AreEqual(1f, sources[0].volume);
        }

        [Test]
        public void TheMusicIsSilentWhileARewardedVideoShowsAndComesBackWhetherItPaysOrFails()
        {
            Clip("DEFAULT_THEME");
            StartAds();
            StartCity(1f, 1f);
            StepUntil(() => sources[0].isPlaying, 100);

            foreach (var available in new[] { true, false })
            {
                // Both cases run, video available and not; in each the music stops as soon as the
                // video is asked for and plays again once the callback has run.
                IronSource.RewardedVideoAvailable = available;
                var done = false;
                CraftAdManager.AdManager.PlayRewardVideo(VideoRewardPlacements.OtherReward, result => done = true);
                Assert.IsFalse(sources[0].isPlaying);
                StepUntil(() => done, 100);
                Assert.IsTrue(sources[0].isPlaying);
            }
        }
    }
}
