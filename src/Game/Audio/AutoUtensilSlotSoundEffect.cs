/*
 * Plays the configured sound once when an automatic utensil finishes cooking, in a mode that lets
 * the sound be paused.
 */
using Game.Kitchen.Utensils;
using UnityEngine;

namespace Game.Audio
{
    /// <summary>
    /// Подключается к утвари (Автоматической).
    /// </summary>
    public class AutoUtensilSlotSoundEffect : KitchenSoundEffect
    {
        [SoundKey, SerializeField, Tooltip("Play when product is done")] string cookedDoneKey;

        internal void FinishCoocking()
        {
            player.PlayOneShot(cookedDoneKey, PlaySoundMode.CanBePaused);
        }
    }
}
