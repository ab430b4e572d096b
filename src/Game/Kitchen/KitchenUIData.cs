/*
 * Serializable display data for a kitchen: its name, the localization key for that name, and the
 * sprite shown in the quest book widget.
 */
using System;
using UnityEngine;

namespace Game.Kitchen
{
    [Serializable]
    public class KitchenUIData
    {
        [Tooltip("Hack for find KitchenUIData")]
        public string KitchenName;
        [Tooltip("The localization key for the Kitchen.")]
        public string kitchenNameLocalizeKey;
        [Tooltip("Sprite of the kitchen for quest book widget.")]
        public Sprite questBookSprite;
    }
}
