using UnityEngine;

namespace Core.Utils
{
    public static class UIUtils
    {
        /// <summary>
        /// The anchored position, on a canvas that covers the screen, of the point where the main
        /// camera shows the world position; measured from the canvas centre in canvas units.
        /// </summary>
        public static Vector2 GetRectPositionForTransform(Canvas canvas, Vector3 worldPos)
        {
            var canvasRect = canvas.GetComponent<RectTransform>();
            Vector3 screenPoint = Camera.main.WorldToScreenPoint(worldPos);

            float viewportX = screenPoint.x / Screen.width;
            float viewportY = screenPoint.y / Screen.height;
            Vector2 canvasSize = canvasRect.rect.size;

            return new Vector2(
                viewportX * canvasSize.x - canvasSize.x * 0.5f,
                viewportY * canvasSize.y - canvasSize.y * 0.5f);
        }
    }
}
