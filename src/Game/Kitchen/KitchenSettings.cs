/*
 * Asset holding one kitchen's configuration: its table and layout, visitor and upgrade packs,
 * trash bin prefab and spawn point, and a sound key. KitchenBuilder passes uniqueID to every
 * profile upgrade query, so upgrade progress is kept per kitchen.
 */
using UnityEngine;
using Game.Kitchen.Upgrades;
using Game.Kitchen.Utensils;
using Game.Kitchen.Visitors;
using Game.Audio;

namespace Game.Kitchen
{
    public class KitchenSettings : ScriptableObject
    {
        [Tooltip("The unique kitchen identifier to tie the level and its data.")]
        public string uniqueID;
        [Tooltip("Table which should be used on a level.")]
        public Table table;
        [Tooltip("Specifies kitchen visitors options.")]
        public VisitorsPack visitorsPack;
        [Tooltip("Specifies upgrades which are used to update kitchen appearance.")]
        public UpgradesPack upgradesPack;
        [Tooltip("Used to specify where to play the trash bin animation.")]
        public Vector2 trashBinPosition;
        [Tooltip("Trash bin for kitchen")]
        public TrashBin trashbin;

        /// <summary>
        /// Marked with SoundKey so the value is picked as a sound key rather than typed as free
        /// text.
        /// </summary>
        [Tooltip("Music wich will be player dureing kitchen level")]
        [Audio.SoundKey]
        public string kitchenSoundKey;
    }
}
