// Engine stand-in: TextMesh Pro texts (TMP_Text, TextMeshProUGUI, TextMeshPro), holders of their text; nothing is drawn.
using UnityEngine;
using UnityEngine.UI;

namespace TMPro
{
    /// <summary>Where a text sits in its box; the values are TextMesh Pro's (horizontal and vertical flags combined).</summary>
    public enum TextAlignmentOptions
    {
        TopLeft = 0x101,
        Top = 0x102,
        TopRight = 0x104,
        Left = 0x201,
        Center = 0x202,
        Right = 0x204,
        BottomLeft = 0x401,
        Bottom = 0x402,
        BottomRight = 0x404
    }

    public abstract class TMP_Text : MaskableGraphic
    {
        [SerializeField]
        protected string m_text = string.Empty;

        [SerializeField]
        protected int m_maxVisibleCharacters = 99999;

        [SerializeField]
        protected TextAlignmentOptions m_textAlignment = TextAlignmentOptions.TopLeft;

        protected TMP_Text()
        {
        }

        public virtual string text
        {
            get { return m_text; }
            set { m_text = value; }
        }

        /// <summary>How many characters show from the start; the default shows all.</summary>
        public int maxVisibleCharacters
        {
            get { return m_maxVisibleCharacters; }
            set { m_maxVisibleCharacters = value; }
        }

        /// <summary>The alpha of the text's colour.</summary>
        public float alpha
        {
            get { return color.a; }
            set
            {
                var c = color;
                c.a = value;
                color = c;
            }
        }

        public TextAlignmentOptions alignment
        {
            get { return m_textAlignment; }
            set { m_textAlignment = value; }
        }

        /// <summary>Rebuilds the text's mesh at once; there is no mesh here.</summary>
        public virtual void ForceMeshUpdate(bool ignoreActiveState = false, bool forceTextReparsing = false)
        {
        }
    }

    /// <summary>A TextMesh Pro text in a UI canvas.</summary>
    public class TextMeshProUGUI : TMP_Text
    {
        protected TextMeshProUGUI()
        {
        }
    }

    /// <summary>
    /// A TextMesh Pro text in the world (a mesh renderer in Unity). It carries a RectTransform, as in Unity.
    /// </summary>
    public class TextMeshPro : TMP_Text
    {
        protected TextMeshPro()
        {
        }
    }
}
