/*
 * Plays a combo sound on the pausable channel for combo levels 3, 4 and 5, each with its own key;
 * any other level plays nothing.
 */
using UnityEngine;


using Core;

namespace Game.Audio
{
    public class ComboSoundsHelper : KitchenSoundEffect
    {
        public void PlaySoundForComboLevel(int level)
        {
            switch (level)
            {
                case 3:
                    player.PlayOneShot(SoundPlayKeys.COMBO_FIRST, PlaySoundMode.CanBePaused);

                    break;

                case 4:
                    player.PlayOneShot(SoundPlayKeys.COMBO_SECOND, PlaySoundMode.CanBePaused);

                    break;

                case 5:
                    player.PlayOneShot(SoundPlayKeys.COMBO_THIRD, PlaySoundMode.CanBePaused);

                    break;
            }
        }
    }
}
