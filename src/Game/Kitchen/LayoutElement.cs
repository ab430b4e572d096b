/*
 * Serializable description of one table slot: which utensil prefab it is for, and how an instance
 * placed there is positioned, scaled, sorted for rendering and sized for touch.
 */
using System;
using UnityEngine;

using Game.Kitchen.Utensils;

namespace Game.Kitchen
{
    [Serializable]
    public class LayoutElement
    {
        [Tooltip("Reference to utensils which will used")]
        public Utensil usedUtensil;
        [Tooltip("The utensil position on the table.")]
        public Vector3 position;
        [Tooltip("The utensil scale.")]
        public float scale;
        [Tooltip("The utensil sprite sorting layer.")]
        public string sortingLayerName;
        [Tooltip("The utensil sprite order in the sorting layer.")]
        public int sortingOrder;
        /// <summary>
        /// A value of Rect.zero means not set, and EditorTableLaout then keeps the collider's own
        /// size.
        /// </summary>
        [Tooltip("The utensil touch area bounds")]
        public Rect clickArea;
    }
}
