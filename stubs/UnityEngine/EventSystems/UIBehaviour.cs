// Engine stand-in: UnityEngine.EventSystems.UIBehaviour, the base of the UI components.

namespace UnityEngine.EventSystems
{
    /// <summary>
    /// Base of the UI components, with the engine's messages as overridable methods, as in Unity.
    /// </summary>
    public abstract class UIBehaviour : MonoBehaviour
    {
        protected UIBehaviour()
        {
        }

        protected virtual void Awake()
        {
        }

        protected virtual void OnEnable()
        {
        }

        protected virtual void Start()
        {
        }

        protected virtual void OnDisable()
        {
        }

        protected virtual void OnDestroy()
        {
        }

        public virtual bool IsActive()
        {
            return isActiveAndEnabled;
        }
    }
}
