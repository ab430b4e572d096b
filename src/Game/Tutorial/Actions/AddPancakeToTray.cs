/*
 * Puts the dough_bowl ingredient on the empty tray with the lowest y position, sorting trays by y
 * before taking the first empty one; First throws when no tray is empty.
 */
using System.Linq;
using Game.Kitchen.Utensils;

namespace Game.Tutorial.Actions
{
    public class AddPancakeToTray : TutorialAction
    {
        protected override void PlayAction(TutorialBlock tutorialBlock)
        {
            IngredientBowl dough = Core.Utils.GameObjectUtils.FindByName<IngredientBowl>("dough_bowl");
            UnityEngine.Object.FindObjectsOfType<Tray>().OrderBy(t => t.transform.position.y)
                .First(t => t.isEmpty).ForceAddIngredient(dough.ingredient);
        }
    }
}
