/*
 * Serializable per-grade entry tying a grade prefix to empty and full slot sprites and a slot
 * offset; SpriteAutoUtensilSlotAnimator finds entries by prefix and collects their full sprites
 * for its render target.
 */
using System;
using UnityEngine;

namespace Game.Kitchen.Utensils.Animators
{
    [Serializable]
    public class AutoUtensilSlotSpriteAnimation
    {
        [Tooltip("The grade identifier which is used to match sprites and grades.")]
        public string gradePrefix;

        [Tooltip("The sprite which is used to show a slot in its empty state.")]
        public Sprite emptySprite;

        [Tooltip("The sprite which is used to show a slot in its full state.")]
        public Sprite fullSprite;

        [Tooltip("Specify how to move slot inside its parent autoutensil. Used because sprites for grades can have different sizes.")]
        public Vector2 slotLocalPosition = Vector2.zero;
    }
}
