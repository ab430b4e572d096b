/*
 * Plays the sound for a product placed on a tray: its own key when one is set, otherwise a default
 * key. Awake turns the per-product keys into a dictionary. The editor Reset seeds one entry for
 * each product the sibling Tray can make.
 */
using Core;

using System;
using System.Linq;
using System.Collections.Generic;

using UnityEngine;
using Game.Kitchen.Products;
using Game.Kitchen.Utensils;
using Game.Kitchen;

namespace Game.Audio
{

    public class TraySoundEffect : KitchenSoundEffect
    {

        [System.Serializable]
        public struct TrayClipSettings
        {
            [SoundKey]
            public string soundKey;
            public ComplexProduct product;
        }

        [SerializeField]
        [SoundKey]
        [Tooltip("default clip for all products inside tray")]
        public string defaultClipKey;

        [SerializeField]
        [Tooltip("special sound for special products")]
        public TrayClipSettings[] specialSounds;

        Dictionary<ComplexProduct, string> productsAudioKey;

        protected override void Awake()
        {
            base.Awake();
            // Entries with empty keys are dropped, so those products fall back to the default. Two
            // entries for the same product make ToDictionary throw.
            productsAudioKey = specialSounds
                .Where(o=> !string.IsNullOrEmpty(o.soundKey))
                .ToDictionary(o => o.product, o => o.soundKey);
            
        }

        protected void Reset()
        {


            // Runs when the component is reset in the editor. It needs a Tray on the same object
            // and leaves every soundKey empty, to be filled in by hand.
            transform.localPosition = Vector3.zero;
            var tray = GetComponent<Tray>();
            specialSounds = new TrayClipSettings[tray.posssibleProductBases.Length];
            
            for (int i = 0; i < specialSounds.Length; i++)
            {
                specialSounds[i] = new TrayClipSettings
                {
                    product = tray.posssibleProductBases[i].resultProduct
                };
            }
        }

        public void PlayProductSound(ComplexProduct product)
        {
            string key = null;
            // TryGetValue leaves key null on a miss, so it is replaced with defaultClipKey.
            if (!productsAudioKey.TryGetValue(product, out key))
            {
                key = defaultClipKey;
            }

            player.PlayOneShot(key, PlaySoundMode.CanBePaused);
        }
    }

}
