// Engine stand-in: UnityEngine.UI.Image, a holder of its sprite and fill settings; nothing is drawn.
namespace UnityEngine.UI
{
    public class Image : MaskableGraphic
    {
        public enum Type
        {
            Simple,
            Sliced,
            Tiled,
            Filled
        }

        public enum FillMethod
        {
            Horizontal,
            Vertical,
            Radial90,
            Radial180,
            Radial360
        }

        private const float ReferencePixelsPerUnit = 100f;

        [SerializeField]
        private Sprite m_Sprite;

        [SerializeField]
        private Type m_Type = Type.Simple;

        [SerializeField]
        private FillMethod m_FillMethod = FillMethod.Radial360;

        [SerializeField]
        private float m_FillAmount = 1f;

        protected Image()
        {
        }

        public Sprite sprite
        {
            get { return m_Sprite; }
            set { m_Sprite = value; }
        }

        public Type type
        {
            get { return m_Type; }
            set { m_Type = value; }
        }

        public FillMethod fillMethod
        {
            get { return m_FillMethod; }
            set { m_FillMethod = value; }
        }

        /// <summary>How much of a Filled image shows, clamped to 0..1.</summary>
        public float fillAmount
        {
            get { return m_FillAmount; }
            set { m_FillAmount = Mathf.Clamp01(value); }
        }

        /// <summary>
        /// Sizes the RectTransform to the sprite's pixel size, as Unity does with a canvas of 100 reference pixels
        /// per unit: the sprite's size in units times 100.
        /// </summary>
        public virtual void SetNativeSize()
        {
            if (m_Sprite == null) return;
            var size = m_Sprite.bounds.size;
            var rect = rectTransform;
            rect.anchorMax = rect.anchorMin;
            rect.sizeDelta = new Vector2(size.x * ReferencePixelsPerUnit, size.y * ReferencePixelsPerUnit);
        }
    }
}
