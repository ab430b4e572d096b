/*
 * Raycast filter that makes this element ignore pointer hits inside the tutorial rectangle, so
 * clicks there reach what lies behind, while hits elsewhere still land on it.
 */
using UnityEngine;

namespace UI.Tutorial
{
    public class TutorialRaycastChecker : MonoBehaviour, ICanvasRaycastFilter
    {
        [SerializeField]
        private RectTransform tutorial;

        public bool IsRaycastLocationValid(Vector2 sp, Camera eventCamera)
        {
            return !RectTransformUtility.RectangleContainsScreenPoint(tutorial, sp, eventCamera);
        }
    }
}
