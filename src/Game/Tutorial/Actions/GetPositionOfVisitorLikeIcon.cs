/*
 * Places the goal_likes_1 tutorial circle over the like animation of the first active visitor
 * order renderer. Its world position is converted into the tutorial popup's local space and
 * written into the shared settings asset; only the circle moves, while the hand keeps its
 * configured position.
 */
using System.Linq;
using Core.UI;
using Game.Kitchen.Visitors;
using UI.Tutorial;
using UnityEngine;

namespace Game.Tutorial.Actions
{
    public class GetPositionOfVisitorLikeIcon : TutorialAction
    {
        protected override void PlayAction(TutorialBlock tutorialBlock)
        {
            VisitorOrderRenderer visitorRenderer = UnityEngine.Object.FindObjectsOfType<VisitorOrderRenderer>()
                                                                     .First(o => o.gameObject.activeSelf);

            Vector3 position = visitorRenderer.likeAnimation.transform.position;
            Vector3 positionOnScreen = FindTutorialPopup().transform.InverseTransformPoint(position);

            string tutorialSettingsName = "goal_likes_1";
            TutorialsUISettings.main.GetSettings(tutorialSettingsName).circleParameters.position = positionOnScreen;
        }

        private TutorialPopup FindTutorialPopup()
        {
            // Passing true includes inactive children, so the popup is found even while it is
            // hidden.
            return PopupController.main.GetComponentInChildren<TutorialPopup>(true);
        }
    }
}
