/*
 * Plays the sounds of one cooking utensil: a cooking sound after a configurable delay, and
 * one-shot sounds when a product is put in, finished or spoiled. The delayed sound runs on a
 * TimeManager timer whose id is kept in timerId. The component registers with PauseHandler, so
 * pausing the game also pauses that pending timer.
 */
using UnityEngine;

using Core;

using Game.Timing;

namespace Game.Audio
{
    public class CookingUtensilSound : KitchenSoundEffect, IPausable
    {
        [System.Serializable]
        public struct SoundCookingUtensilSettings
        {
            [SoundKey]
            [Tooltip("Play while product is cooking")]
            public string soundKey;

            [Range(0, 10f)]
            public float delay;

        }


        [SerializeField]
        [Tooltip("Play while product is cooking")]
        private SoundCookingUtensilSettings soundCookingSettings;
        
        [SoundKey]
        [SerializeField]
        [Tooltip("Play when product is done")]
        private string cookedDoneKey;
        
        [SoundKey]
        [SerializeField]
        [Tooltip("Play when product puts to utensil")]
        private string putProductKey;
                
        [SoundKey]
        [SerializeField]
        [Tooltip("Play when product spoiled")]
        private string spoiledSoundKey;


        /// <summary>
        /// -1 means no delayed cooking sound is pending, and OnPause and OnResume then skip the
        /// timer calls.
        /// </summary>
        private int timerId = -1;

        protected override void Awake()
        {
            base.Awake();
            PauseHandler.RegisterPausable(this);
        }

        
        protected override void OnDestroy()
        {
            PauseHandler.UnregisterPausable(this);
            base.OnDestroy();
        }

        public void StartCoockingSound()
        {
            // With no cooking key set, no timer is started and timerId keeps its value.
            if (!string.IsNullOrEmpty(soundCookingSettings.soundKey))
                timerId = TimeManager.main.StartTimer(soundCookingSettings.delay, (t, t2) => { }, () =>
                {
                    // Cleared before playing, so a pause after the sound has fired no longer
                    // touches the finished timer.
                    timerId = -1;
                    player.PlayOneShot(soundCookingSettings.soundKey, PlaySoundMode.CanBePaused);

                });
        }
        
        
        
        /// <summary>
        /// Editor context-menu entry that plays the cooking sound at once, without the delay.
        /// </summary>
        [ContextMenu("PlayCoockingSound")]
        void PlayCoockingSound()
        {
            timerId = -1;
            player.PlayOneShot(soundCookingSettings.soundKey, PlaySoundMode.CanBePaused);
        }

        [ContextMenu("FinishCoocking")]
        public void FinishCoocking()
        {
            player.PlayOneShot(cookedDoneKey, PlaySoundMode.CanBePaused);

        }

        public void SpoiledProduct()
        {
            player.PlayOneShot(spoiledSoundKey, PlaySoundMode.CanBePaused);
        }

        public void PlayPutProduct()
        {
            player.PlayOneShot(putProductKey, PlaySoundMode.CanBePaused);
        }

        public void OnPause()
        {
            if (timerId > -1)
                TimeManager.main.PauseTimer(timerId);
        }

        public void OnResume()
        {
            if (timerId > -1)
                TimeManager.main.ResumeTimer(timerId);
        }
    }
}
