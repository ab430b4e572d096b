// Engine stand-in: UnityEngine.UI layout groups, holders of their settings; nothing is laid out.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    [RequireComponent(typeof(RectTransform))]
    public abstract class LayoutGroup : UIBehaviour
    {
        [SerializeField]
        protected RectOffset m_Padding = new RectOffset();

        public RectOffset padding
        {
            get { return m_Padding; }
            set { m_Padding = value; }
        }
    }

    public abstract class HorizontalOrVerticalLayoutGroup : LayoutGroup
    {
    }

    public class VerticalLayoutGroup : HorizontalOrVerticalLayoutGroup
    {
        protected VerticalLayoutGroup()
        {
        }
    }
}
