/*
 * Serializable data record that links a raw ingredient to the timer, cooking animator and smoke
 * animation used while it cooks. The copy constructor assigns each field from the source, so the
 * copy shares the same timer instance and does not duplicate it.
 */
using Game.Kitchen.Products;
using Game.Kitchen.Utensils.Animations;
using System;
using UnityEngine;

namespace Game.Kitchen.Utensils
{
    [Serializable]
    public class CookingTransition
    {
        [Tooltip("Specifies the raw product (ingredient) which can be cooked on a utensil instance.")]
        public Ingredient rawProduct;
        [Tooltip("Provides a way to visualize a cooking process time.")]
        public CookingTimer timer;
        [Tooltip("Animation for this cooking transition.")]
        public Animators.CookingUtensilAnimator animation;
        [Tooltip("Animation which is used to show a smoke at the top of the cooking product.")]
        public SmokeAnimation smokeAnimation;

        public CookingTransition() { }

        public CookingTransition(CookingTransition old)
        {
            this.animation = old.animation;
            this.smokeAnimation = old.smokeAnimation;
            this.rawProduct = old.rawProduct;
            this.timer = old.timer;
        }
    }
}
