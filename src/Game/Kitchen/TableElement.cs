/*
 * Serializable data for one static table sprite; KitchenBuilder creates a child object with a
 * SpriteRenderer from these values, positioned relative to the table root.
 */
using System;
using UnityEngine;

namespace Game.Kitchen
{
    [Serializable]
    public class TableElement
    {
        [Tooltip("Table element sprite.")]
        public Sprite sprite;
        [Tooltip("Table element position inside the kitchen.")]
        public Vector3 position;
        [Tooltip("Table sprite sorting layer.")]
        public string sortingLayerName;
        [Tooltip("Table sprite order in the sorting layer.")]
        public int sortingOrder;
    }
}
