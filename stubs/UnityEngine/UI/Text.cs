// Engine stand-in: UnityEngine.UI.Text, a holder of its text; nothing is drawn.
namespace UnityEngine.UI
{
    public class Text : MaskableGraphic
    {
        [SerializeField]
        protected string m_Text = string.Empty;

        protected Text()
        {
        }

        public virtual string text
        {
            get { return m_Text; }
            set { m_Text = value ?? string.Empty; }
        }
    }
}
