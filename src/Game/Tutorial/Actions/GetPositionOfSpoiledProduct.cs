/*
 * Points the sit_product_spoiled tutorial at the first spoiled cooking utensil. The utensil's
 * world position is converted into the tutorial popup's local space and written into the shared UI
 * settings, with the hand placed at that point plus its own configured offset. Because the
 * settings asset is shared, the new positions remain for every later read of that id.
 */
using System.Linq;
using Core.UI;
using Game.Kitchen.Utensils;
using UI.Tutorial;
using UnityEngine;

namespace Game.Tutorial.Actions
{
    public class GetPositionOfSpoiledProduct : TutorialAction
    {
        protected override void PlayAction(TutorialBlock tutorialBlock)
        {
            CookingUtensil utensil = UnityEngine.Object.FindObjectsOfType<CookingUtensil>()
                                                 .First(u => u.isSpoiled);

            Vector3 position = utensil.GetPosition();
            // The local-space Vector3 is narrowed to Vector2, dropping z.
            Vector2 positionOnScreen = FindTutorialPopup().transform.InverseTransformPoint(position);

            string tutorialSettingsName = "sit_product_spoiled";
            TutorialUIParameters settings = TutorialsUISettings.main.GetSettings(tutorialSettingsName);
            settings.circleParameters.position = positionOnScreen;
            settings.handParameters.position = positionOnScreen + settings.handParameters.Offset;
        }

        private TutorialPopup FindTutorialPopup()
        {
            // Passing true includes inactive children, so the popup is found even while it is
            // hidden.
            return PopupController.main.GetComponentInChildren<TutorialPopup>(true);
        }
    }
}
