// Engine stand-in: UnityEngine.UI.Selectable, the base of the interactive UI controls.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    /// <summary>
    /// An interactive control. It is interactable when its own flag is set and no CanvasGroup above it
    /// (on its object or a parent) has interactable off, as in Unity.
    /// </summary>
    public class Selectable : UIBehaviour
    {
        [SerializeField]
        private bool m_Interactable = true;

        protected Selectable()
        {
        }

        public bool interactable
        {
            get { return m_Interactable; }
            set { m_Interactable = value; }
        }

        public virtual bool IsInteractable()
        {
            if (!m_Interactable) return false;
            for (var t = transform; t != null; t = t.parent)
            {
                foreach (var group in t.GetComponents<CanvasGroup>())
                {
                    if (group.enabled && !group.interactable) return false;
                }
            }
            return true;
        }

        /// <summary>Selects the control, as a tap on it would: calls OnSelect.</summary>
        public virtual void Select()
        {
            OnSelect(new BaseEventData(EventSystem.current));
        }

        public virtual void OnSelect(BaseEventData eventData)
        {
        }
    }
}
