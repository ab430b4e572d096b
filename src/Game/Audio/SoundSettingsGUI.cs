/*
 * Settings panel with SFX and music sliders that reports changes as events to
 * SoundVolumeController, which applies and stores them. Apply writes the stored values out, and
 * Cancel restores the values the sliders had when the panel was enabled.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using System;

namespace Game.Audio
{
    public class SoundSettingsGUI : MonoBehaviour, ISoundSettingsView
    {
        public Slider sfxSlider;
        public Slider musicSlider;

        float sfxOld, musicOld;

        public event UnityAction<float> ChangeSFXvolumeEvent;
        public event UnityAction<float> ChangeMuzicvolumeEvent;
        public event Action SaveValuesEvent;

        void Awake()
        {
            // Registering in Awake lets the controller set the sliders before Start adds the
            // change listeners, so that first set raises none of these events.
            SoundVolumeController.SetSoundSettingsGUI(this);
        }
        void Start()
        {
            sfxSlider.onValueChanged.AddListener(OnChangeSFX);
            musicSlider.onValueChanged.AddListener(OnChangeMusic);
        }

        void OnEnable()
        {
            // A snapshot is taken each time the panel opens, and Cancel returns to these values.
            sfxOld = sfxSlider.value;
            musicOld = musicSlider.value;
        }
        public void OnClickApply()
        {
            SaveValuesEvent?.Invoke();
            gameObject.SetActive(false);
        }

        public void OnClickCancel()
        {
            // Raising the change events writes the old volumes back to the sources and PlayerPrefs
            // before the sliders are moved back to match.
            OnChangeSFX(sfxOld);
            OnChangeMusic(musicOld);
            SetSaveValues(sfxOld, musicOld);
            gameObject.SetActive(false);
        }

        void OnChangeSFX(float value)
        {
            ChangeSFXvolumeEvent?.Invoke(value);
        }

        void OnChangeMusic(float value)
        {
            ChangeMuzicvolumeEvent?.Invoke(value);
        }

        public void SetSaveValues(float sfx, float music)
        {
            sfxSlider.value = sfx;
            musicSlider.value = music;
        }
    }
}
