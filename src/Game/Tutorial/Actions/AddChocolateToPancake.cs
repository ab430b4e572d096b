/*
 * Adds the ingredient of the object named chocolate_bowl to the tray with the lowest y position,
 * through ForceAddIngredient; First throws when the scene has no tray.
 */
using System.Linq;
using Game.Kitchen.Utensils;

namespace Game.Tutorial.Actions
{
    public class AddChocolateToPancake : TutorialAction
    {
        protected override void PlayAction(TutorialBlock tutorialBlock)
        {
            Tray tray = UnityEngine.Object.FindObjectsOfType<Tray>().OrderBy(t => t.transform.position.y).First();
            IngredientBowl chocolate = Core.Utils.GameObjectUtils.FindByName<IngredientBowl>("chocolate_bowl");
            tray.ForceAddIngredient(chocolate.ingredient);
        }
    }
}
