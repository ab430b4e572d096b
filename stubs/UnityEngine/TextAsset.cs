// Engine stand-in: TextAsset, a text held in memory.
using System.Text;

namespace UnityEngine
{
    public class TextAsset : Object
    {
        // A text asset defined in an asset bundle file sets it as a field.
        [SerializeField]
        private string m_Text;

        public TextAsset() : this(string.Empty)
        {
        }

        public TextAsset(string text)
        {
            m_Text = text ?? string.Empty;
        }

        public string text
        {
            get { return m_Text; }
        }

        /// <summary>The text's UTF-8 bytes.</summary>
        public byte[] bytes
        {
            get { return Encoding.UTF8.GetBytes(m_Text ?? string.Empty); }
        }
    }
}
