/*
 * Holds the SFX and music volumes for the registered sound outputs and stores them in PlayerPrefs.
 * An output that registers gets the current volume at once and then each later change. A settings
 * view, once attached, drives those changes and triggers the save.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Game.Audio
{
    public static class SoundVolumeController
    {
        private const string SFX_VOLUME_KEY = "SFX_VOLUME";
        private const string MUSIC_VOLUME_KEY = "MUSIC_VOLUME";
        /// <summary>
        /// HashSets, so registering the same output twice adds nothing.
        /// </summary>
        static HashSet<IKitchenSound> sounds ;
        static HashSet<IKitchenMusic> musics;

        static float sfxVolume = 1;
        static float musicVolume = 1;

        static SoundVolumeController()
        {
            sounds = new HashSet<IKitchenSound>();
            musics = new HashSet<IKitchenMusic>();
            // Saved values are loaded once, in the static constructor, and default to 1 when none
            // are stored.
            sfxVolume = PlayerPrefs.GetFloat(SFX_VOLUME_KEY, 1);
            musicVolume = PlayerPrefs.GetFloat(MUSIC_VOLUME_KEY, 1);
        }

        public static void SetSoundSettingsGUI(ISoundSettingsView view)
        {
            if (view == null)
                return;

            view.SetSaveValues(sfxVolume, musicVolume);
            view.ChangeSFXvolumeEvent += ViewOnChangeSfxEvent;
            view.ChangeMuzicvolumeEvent += ViewOnChangeMuzicEvent;
            view.SaveValuesEvent += ViewOnSaveValuesEvent;


        }

        private static void ViewOnSaveValuesEvent()
        {
            PlayerPrefs.Save();
        }

        private static void ViewOnChangeSfxEvent(float f)
        {
            sfxVolume = f;
            foreach (var sound in sounds)
            {
                sound.SetSFXSound(sfxVolume);
            }
            // SetFloat stages the value; ViewOnSaveValuesEvent calls PlayerPrefs.Save to write it
            // out when the view applies.
            PlayerPrefs.SetFloat(SFX_VOLUME_KEY,f);
        }

        private static void ViewOnChangeMuzicEvent(float f)
        {
            musicVolume = f;
            foreach (var music in musics)
            {
                music.SetMusicVolume(musicVolume);
            }
            PlayerPrefs.SetFloat(MUSIC_VOLUME_KEY, f);
        }

        public static void RemoveMusic(IKitchenMusic music)
        {
            musics.Remove(music);
        }

        public static void RemoveSFX(IKitchenSound sound)
        {
            sounds.Remove(sound);
        }

        public static void RegisterSFX(IKitchenSound sound)
        {
            sounds.Add(sound);
            // A new output gets the current volume at once, so outputs created after a change
            // still match the slider.
            sound.SetSFXSound(sfxVolume);
        }
        public static void RegisterMuzic(IKitchenMusic music)
        {
            musics.Add(music);
            music.SetMusicVolume(musicVolume);
        }
    }

}
