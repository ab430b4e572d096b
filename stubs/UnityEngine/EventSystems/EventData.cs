// Engine stand-in: UnityEngine.EventSystems event data (BaseEventData, PointerEventData, RaycastResult), plain holders.

namespace UnityEngine.EventSystems
{
    public class BaseEventData
    {
        public BaseEventData(EventSystem eventSystem)
        {
        }
    }

    /// <summary>
    /// A pointer (touch or mouse) event. A test fills what the handler reads, e.g. pointerCurrentRaycast.worldPosition.
    /// </summary>
    public class PointerEventData : BaseEventData
    {
        public enum InputButton
        {
            Left = 0,
            Right = 1,
            Middle = 2
        }

        public PointerEventData(EventSystem eventSystem) : base(eventSystem)
        {
        }

        public int pointerId { get; set; } = -1;

        public Vector2 position { get; set; }

        public InputButton button { get; set; } = InputButton.Left;

        public RaycastResult pointerCurrentRaycast { get; set; }
    }

    public struct RaycastResult
    {
        public GameObject gameObject;
        public Vector3 worldPosition;
    }
}
