// Engine stand-in: UnityEngine.RectTransformUtility: the screen-point test on a RectTransform, in plain geometry.
namespace UnityEngine
{
    public static class RectTransformUtility
    {
        /// <summary>
        /// Whether a screen point falls inside the rect. With no camera (a screen-space overlay canvas) screen points
        /// are canvas world points; with one, the camera turns the point into the world first.
        /// </summary>
        public static bool RectangleContainsScreenPoint(RectTransform rect, Vector2 screenPoint, Camera cam)
        {
            var world = cam == null
                ? new Vector3(screenPoint.x, screenPoint.y, rect.position.z)
                : cam.ScreenToWorldPoint(new Vector3(screenPoint.x, screenPoint.y, 0f));
            var local = rect.InverseTransformPoint(world);
            var box = rect.rect;
            return local.x >= box.xMin && local.x <= box.xMax && local.y >= box.yMin && local.y <= box.yMax;
        }
    }
}
