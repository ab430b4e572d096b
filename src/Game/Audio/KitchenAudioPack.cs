/*
 * Maps sound keys to audio clips and plays them through one scene-wide controller.
 * KitchenAudioPack is a ScriptableObject whose serialized list becomes a lookup dictionary after
 * Unity deserializes it. KitchenSoundController asks it for clips by key and routes each clip to
 * one of three AudioSources: ambient music, effects that keep playing during a pause, and effects
 * that pause with the game. The controller registers with SoundVolumeController and PauseHandler
 * in Awake and unregisters in OnDestroy.
 */
using System;

using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using DG.Tweening;

using Core;

namespace Game.Audio
{


    public class KitchenAudioPack : ScriptableObject, ISerializationCallbackReceiver
    {
        [Serializable]
        public class KitchenSound
        {
            public string group;
            public string key;
            public AudioClip clip;
        }

        [SerializeField]
        public List<KitchenSound> gameSounds = new List<KitchenSound>();

        /// <summary>
        /// Filled only by OnAfterDeserialize, so it reflects gameSounds as it was deserialized.
        /// </summary>
        Dictionary<string, AudioClip> clipsByKey;

        public AudioClip GetClip(string key)
        {
            var data = default(AudioClip);
            // A missing key leaves data at its default, so GetClip returns null instead of
            // throwing.
            clipsByKey.TryGetValue(key, out data);
            return data;
        }


        public void OnBeforeSerialize()
        {
        }
        public void OnAfterDeserialize()
        {
            // ToDictionary throws if two entries share a key, so the keys in gameSounds must be
            // unique.
            clipsByKey = gameSounds.ToDictionary(o => o.key, o => o.clip);

        }
    }


    [Prefab("GameSounds")]
    [RequireComponent(typeof(AudioSource))]
    public class KitchenSoundController : Core.Singleton<KitchenSoundController>, IKitchenSound, IKitchenMusic, IPausable, ISoundPlayer
    {
        [SerializeField]
        [Range(0,3)]
        private float _fadeDuration = 1;
        
        private AudioSource sfxSource;
        private AudioSource pausebaleSfxSource;
        private AudioSource ambientSource;

        [SerializeField]
        private KitchenAudioPack audioPack;

        private float _originMuzicVoulme;
        private DG.Tweening.Tween _muzicFade;
        private bool _isPaused;

        protected override void Awake()
        {
            base.Awake();
            InitAudioSources();
            SoundVolumeController.RegisterSFX(this);
            SoundVolumeController.RegisterMuzic(this);
            PauseHandler.RegisterPausable(this);
        }

        void Start()
        {
            PlayAmbientMusic(SoundPlayKeys.DEFAULT_THEME);
        }
        
        void InitAudioSources()
        {
            // The result includes this object's own AudioSource, which RequireComponent provides,
            // so index 0 exists and becomes the music source.
            var audioSources = GetComponentsInChildren<AudioSource>();
            ambientSource = audioSources[0];
            // A missing second or third source is added to this object, so sfx and pausable
            // sources exist even when only one AudioSource is set up.
            sfxSource = (audioSources.Length > 1) ? audioSources[1] : gameObject.AddComponent<AudioSource>();
            pausebaleSfxSource = (audioSources.Length > 2) ? audioSources[2] : gameObject.AddComponent<AudioSource>();
        }

        protected override void OnDestroy()
        {
            SoundVolumeController.RemoveSFX(this);
            SoundVolumeController.RemoveMusic(this);
            PauseHandler.UnregisterPausable(this);
            base.OnDestroy();
        }

        public void PlayOneShot(string key, PlaySoundMode mode)
        {
            var clip = audioPack.GetClip(key);
            // CanBePaused goes to the source that OnPause pauses. PlayAlways goes to the source
            // that keeps playing, which PauseWhileReward alone pauses here.
            switch (mode)
            {
                case PlaySoundMode.CanBePaused:
                    pausebaleSfxSource.PlayOneShot(clip);
                    break;
                case PlaySoundMode.PlayAlways:
                    sfxSource.PlayOneShot(clip);
                    break;
                default:
                    throw new ArgumentOutOfRangeException("mode", mode, null);
            }
        }

        
        public void PlayAmbientMusic(string key)
        {
            var clip = audioPack.GetClip(key);
            // Skips unknown keys and the clip already loaded, so asking for the current theme
            // again does not restart it.
            if(clip != null && ambientSource.clip!= clip)
            {
                // The volume is saved before the fade lowers it, so the new clip starts at the
                // level the old one had.
                _originMuzicVoulme = ambientSource.volume;
                SetNewMuzicClip(clip);
            }
        }

        private void SetNewMuzicClip(AudioClip clip)
        {
            // Kills a running fade so that its completion callback cannot swap in an earlier clip
            // after this one.
            if (_muzicFade != null && _muzicFade.IsActive())
                _muzicFade.Kill();
            _muzicFade = ambientSource.DOFade(0, _fadeDuration).OnComplete(() =>
            {
                ambientSource.volume = _originMuzicVoulme;
                ambientSource.clip = clip;
                ambientSource.Play();
            });         }

        
        public void StopPlaySfxMusic() {
            sfxSource.Stop();
            pausebaleSfxSource.Stop();
        }
        void ISoundPlayer.StopPlayAmbientMusic()
        {
            ambientSource.Stop();
        }

        void IPausable.OnPause()
        {
            pausebaleSfxSource.Pause();
            // Halving on pause and doubling on resume expect the calls to alternate: 0.8 becomes
            // 0.4, then 0.8 again.
            ambientSource.volume *= .5f;
            _isPaused = true;
        }

        void IPausable.OnResume()
        {
            ambientSource.volume *= 2;
            _isPaused = false;
            pausebaleSfxSource.UnPause();
        }

        void IKitchenSound.SetSFXSound(float volume)
        {
            sfxSource.volume = volume;
            pausebaleSfxSource.volume = volume;
        }

        void IKitchenMusic.SetMusicVolume(float value)
        {
            // Keeps the halved level while paused so that OnResume's doubling lands on the chosen
            // value: 0.6 set while paused gives 0.3, and resume gives 0.6.
            ambientSource.volume = _isPaused ? value * .5f : value;
        }

        public void PauseWhileReward()
        {
            Debug.Log($"PauseWhileReward");
            ambientSource.Pause();
            pausebaleSfxSource.Pause();
            sfxSource.Pause();
        }
        public void UnPauseWhileReward()
        {
            Debug.Log($"UnPauseWhileReward");
            ambientSource.UnPause();
            pausebaleSfxSource.UnPause();
            sfxSource.UnPause();
        }
    }
}
