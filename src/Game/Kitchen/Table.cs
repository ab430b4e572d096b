/*
 * Asset that pairs the static sprites making up the table with the layout used to place utensils
 * on it.
 */
using UnityEngine;

namespace Game.Kitchen
{
    public class Table : ScriptableObject
    {
        [Tooltip("Table element data.")]
        public TableElement[] elements;
        [Tooltip("Utensils layout data.")]
        public Layout layout;
    }
}
