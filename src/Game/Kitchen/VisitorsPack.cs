/*
 * Visitor settings asset: how many visitors there are, their vertical offset and spacing, and the
 * sprite, side and offset of their order bubbles.
 */
using UnityEngine;

namespace Game.Kitchen
{
    public class VisitorsPack : ScriptableObject
    {
        public int totalVisitors;
        public float yOffsetVisitors;
        public float deltaBetweenVisitors;

        // Visitors bubble properties
        [Tooltip("Sprite which is used for a bubble.")]
        public Sprite bubbleSprite;

        [Tooltip("True - show bubbles left from the visitor, false - from the right.")]
        public bool bubbleLeft;

        [Tooltip("Local bubble offset.")]
        public Vector2 bubbleOffset;
    }
}
