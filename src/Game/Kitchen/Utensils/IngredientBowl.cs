/*
 * Bowl that always hands out the one configured ingredient. When that ingredient is refused, it
 * also records a useful-touch event for level analytics.
 */
using Game.Kitchen.Products;
using Game.Levels;
using UnityEngine;
using Game.Kitchen.Core;

namespace Game.Kitchen.Utensils
{
    public class IngredientBowl : ProductBowl, IAnalyticable
    {
        [Tooltip("The unique ingredient the bowl can give.")]
        public Ingredient ingredient;
        private ILevelAnalyticsBehavior levelAnalyticsBehavior;

        public void SetLevelAnalyticsBehaviour(ILevelAnalyticsBehavior levelAnalyticsBehavior)
        {
            this.levelAnalyticsBehavior = levelAnalyticsBehavior;
        }

        protected override IProduct GetBowlProduct()
        {
            return ingredient;
        }

        public override void CantConsumeProduct()
        {
            base.CantConsumeProduct();
            // levelAnalyticsBehavior is used without a null check, so SetLevelAnalyticsBehaviour
            // must have been called before any refusal.
            levelAnalyticsBehavior.AddIngredientUsefulTouches();
        }
    }
}
