/*
 * Shows or hides a tutorial highlight circle and places it. It uses either a fixed local position
 * or a named scene object's world position, converted into tutorialWidgetTransform's space, plus
 * an offset. If the named object is not found, the circle keeps its previous position.
 */
using Core.Utils;
using Game.Tutorial;
using UnityEngine;

namespace UI.Tutorial
{
    public class TutorialCircle : MonoBehaviour
    {
        [SerializeField]
        private Transform tutorialWidgetTransform;

        public void UpdateUI(TutorialPositionParameters circleParameters)
        {
            gameObject.SetActive(circleParameters.isShown);

            if (circleParameters.isShown)
            {
                SetPositionScale(circleParameters);
            }
        }

        private void SetPositionScale(TutorialPositionParameters circleParameters)
        {
            SetPosition(circleParameters);
        }

        private void SetPosition(TutorialPositionParameters circleParameters)
        {
            if (!string.IsNullOrEmpty(circleParameters.ObjectName))
            {
                SetPositionRelatedToObject(circleParameters);
            }
            else
            {
                SetDirectPosition(circleParameters);
            }
        }

        private void SetPositionRelatedToObject(TutorialPositionParameters circleParameters)
        {
            var tutorialObject = GameObjectUtils.FindByName(circleParameters.ObjectName, circleParameters.HasUpgardes);
            if (tutorialObject != null)
            {
                SetPositionFromWorldPosition(tutorialObject.transform.position, circleParameters.Offset);
            }
        }

        /// <summary>
        /// The world point is expressed in tutorialWidgetTransform's local space and written as
        /// this circle's localPosition. For example, with the widget unrotated and unscaled at
        /// world (100, 0, 0), an object at (150, 20, 0) and offset (0, 30, 0) give localPosition
        /// (50, 50, 0).
        /// </summary>
        private void SetPositionFromWorldPosition(Vector3 worldPosition, Vector3 localOffset)
        {
            var positionLocalToCanvas = tutorialWidgetTransform.InverseTransformPoint(worldPosition);
            transform.localPosition = positionLocalToCanvas + localOffset;
        }

        private void SetDirectPosition(TutorialPositionParameters circleParameters)
        {
            transform.localPosition = circleParameters.position;
        }

        private void SetScale(float scale)
        {
            transform.localScale = Vector3.one * scale;
        }
    }
}
