/*
 * Cooking utensil whose additionDuration is 0. After the base setup it registers its tap area's
 * game object as clickable.
 */
using UnityEngine;

using Game.Kitchen.Input;
using Game.Kitchen.Products;
using Game.Kitchen.Utensils.Animations;
using Core;

namespace Game.Kitchen.Utensils
{
    public class IndependentCookingUtensil : CookingUtensil
    {
        protected override float additionDuration => 0;

        protected override void Awake()
        {
            base.Awake();
            
            ActivityHandler.RegisterClickable(this, tapArea.gameObject);
        }
    }
}
