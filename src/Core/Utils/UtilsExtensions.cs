using System.Text;
using UnityEngine;

namespace Core.Utils
{
    public static class UtilsExtensions
    {
        private const float TOLERANCE = 0.001f;

        /// <summary>
        /// Which inspector preset the anchors form: equal anchors at 0, 0.5 or 1 on each axis give a
        /// point preset, 0 to 1 on an axis stretches it.
        /// </summary>
        public static AnchorPresets GetAnchor(this RectTransform rectTransform)
        {
            Vector2 min = rectTransform.anchorMin;
            Vector2 max = rectTransform.anchorMax;

            int column = AxisPlace(min.x, max.x);
            int row = AxisPlace(min.y, max.y);
            if (column < 0 || row < 0)
            {
                return AnchorPresets.Custom;
            }

            // column: 0 left, 1 center, 2 right, 3 stretched; row: 0 bottom, 1 middle, 2 top, 3 stretched.
            switch (row)
            {
                case 2:
                    return column == 3 ? AnchorPresets.HorStretchTop : (AnchorPresets)((int)AnchorPresets.TopLeft + column);
                case 1:
                    return column == 3 ? AnchorPresets.HorStretchMiddle : (AnchorPresets)((int)AnchorPresets.MiddleLeft + column);
                case 0:
                    return column == 3 ? AnchorPresets.HorStretchBottom : (AnchorPresets)((int)AnchorPresets.BottomLeft + column);
                default:
                    return column == 3 ? AnchorPresets.StretchAll : (AnchorPresets)((int)AnchorPresets.VertStretchLeft + column);
            }
        }

        /// <summary>
        /// The names from the root down to this object, joined by "/", e.g. "City/Houses/Bakery".
        /// </summary>
        public static string GetFullObjectPath(this GameObject gameObject)
        {
            var path = new StringBuilder(gameObject.name);
            for (Transform parent = gameObject.transform.parent; parent != null; parent = parent.parent)
            {
                path.Insert(0, parent.name + "/");
            }
            return path.ToString();
        }

        /// <summary>
        /// 0, 1 or 2 for both anchors at 0, 0.5 or 1; 3 for 0 to 1; -1 otherwise.
        /// </summary>
        private static int AxisPlace(float min, float max)
        {
            if (Near(min, 0f) && Near(max, 1f))
            {
                return 3;
            }
            if (!Near(min, max))
            {
                return -1;
            }
            if (Near(min, 0f))
            {
                return 0;
            }
            if (Near(min, 0.5f))
            {
                return 1;
            }
            if (Near(min, 1f))
            {
                return 2;
            }
            return -1;
        }

        private static bool Near(float a, float b)
        {
            return a - b < TOLERANCE && b - a < TOLERANCE;
        }
    }
}
