// Engine stand-in: UnityEngine.UI.Graphic and MaskableGraphic, the base of the visible UI elements; nothing is drawn.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    /// <summary>
    /// A visible UI element: its colour, material and raycast flag are plain holders. Its transform is a RectTransform.
    /// </summary>
    [DisallowMultipleComponent]
    [RequireComponent(typeof(RectTransform))]
    [RequireComponent(typeof(CanvasRenderer))]
    public abstract class Graphic : UIBehaviour
    {
        private static Material s_DefaultUI;

        [SerializeField]
        protected Material m_Material;

        [SerializeField]
        private Color m_Color = Color.white;

        [SerializeField]
        private bool m_RaycastTarget = true;

        protected Graphic()
        {
        }

        /// <summary>The material every Graphic without one of its own shares, as Unity's default UI material.</summary>
        public static Material defaultGraphicMaterial
        {
            get
            {
                if (s_DefaultUI == null) s_DefaultUI = new Material(Shader.Find("UI/Default"));
                return s_DefaultUI;
            }
        }

        public virtual Color color
        {
            get { return m_Color; }
            set { m_Color = value; }
        }

        public virtual bool raycastTarget
        {
            get { return m_RaycastTarget; }
            set { m_RaycastTarget = value; }
        }

        public RectTransform rectTransform
        {
            get { return transform as RectTransform; }
        }

        public virtual Material material
        {
            get { return m_Material != null ? m_Material : defaultGraphicMaterial; }
            set { m_Material = value; }
        }
    }

    public abstract class MaskableGraphic : Graphic
    {
        protected MaskableGraphic()
        {
        }
    }
}
