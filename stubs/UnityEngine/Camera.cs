// Engine stand-in: Camera, a plain orthographic view around its transform over the whole screen; nothing is drawn.
namespace UnityEngine
{
    /// <summary>
    /// The view is orthographic: it spans orthographicSize units above and below the camera's position and
    /// orthographicSize * aspect units to either side, turned by the camera's rotation; screen points are pixels of
    /// the whole <see cref="Screen"/>.
    /// </summary>
    public sealed class Camera : Behaviour
    {
        private float m_OrthographicSize = 5f;
        private bool m_Orthographic = true;
        private Color m_BackgroundColor = new Color(0.19215687f, 0.3019608f, 0.4745098f, 0f);

        /// <summary>The first enabled camera on an active object tagged "MainCamera", else null.</summary>
        public static Camera main
        {
            get
            {
                foreach (var camera in FindObjectsOfType<Camera>())
                {
                    if (camera.isActiveAndEnabled && camera.CompareTag("MainCamera")) return camera;
                }
                return null;
            }
        }

        public float orthographicSize
        {
            get { return m_OrthographicSize; }
            set { m_OrthographicSize = value; }
        }

        /// <summary>True by default here: the stand-in only knows orthographic views.</summary>
        public bool orthographic
        {
            get { return m_Orthographic; }
            set { m_Orthographic = value; }
        }

        public float aspect
        {
            get { return (float)pixelWidth / pixelHeight; }
        }

        public int pixelWidth
        {
            get { return Screen.width; }
        }

        public int pixelHeight
        {
            get { return Screen.height; }
        }

        public Vector3 ViewportToWorldPoint(Vector3 position)
        {
            var local = new Vector3((position.x - 0.5f) * 2f * m_OrthographicSize * aspect, (position.y - 0.5f) * 2f * m_OrthographicSize, position.z);
            return transform.position + transform.rotation * local;
        }

        public Vector3 WorldToViewportPoint(Vector3 position)
        {
            var local = Quaternion.Inverse(transform.rotation) * (position - transform.position);
            return new Vector3(local.x / (2f * m_OrthographicSize * aspect) + 0.5f, local.y / (2f * m_OrthographicSize) + 0.5f, local.z);
        }

        public Vector3 ScreenToViewportPoint(Vector3 position)
        {
            return new Vector3(position.x / pixelWidth, position.y / pixelHeight, position.z);
        }

        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            return ViewportToWorldPoint(ScreenToViewportPoint(position));
        }

        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            var viewport = WorldToViewportPoint(position);
            return new Vector3(viewport.x * pixelWidth, viewport.y * pixelHeight, viewport.z);
        }

        /// <summary>Whether a world box overlaps the camera's view rectangle (edges included).</summary>
        internal bool Sees(Bounds box)
        {
            var low = WorldToViewportPoint(box.min);
            var high = WorldToViewportPoint(box.max);
            var minX = Mathf.Min(low.x, high.x);
            var maxX = Mathf.Max(low.x, high.x);
            var minY = Mathf.Min(low.y, high.y);
            var maxY = Mathf.Max(low.y, high.y);
            return maxX >= 0f && minX <= 1f && maxY >= 0f && minY <= 1f;
        }
    }
}
