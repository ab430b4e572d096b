/*
 * Level failure condition fired by the PRODUCT_SPOILED event. Its continue path runs the base
 * logic and then resets the spoiled state of each cooking utensil found in the scene.
 */
using Core.UI;
using Game.Kitchen.Utensils;
using UI.Kitchen;
using UnityEngine;

namespace Game.Levels
{
    public class SpoiledLevelCondition : LevelCondition
    {
        public override string conditionEvent => "PRODUCT_SPOILED";
        public override string boosterHeaderId => "SPOILED_BOOSTER_HEADER";

        public override string AnalyticsFailString => "Product was spoiled.";

        public override LevelFailCause failCause => LevelFailCause.SpoiledProduct;

        protected override string appearanceEvent => "SPOILED_CONDITION";

        public override void ProlongGame()
        {
            base.ProlongGame();
            // FindObjectsOfType returns only active objects, so inactive utensils keep their
            // spoiled state.
            CookingUtensil[] utensils = Object.FindObjectsOfType<CookingUtensil>();
            foreach (CookingUtensil utensil in utensils)
            {
                utensil.ResetSpoiledState();
            }
        }
    }
}
