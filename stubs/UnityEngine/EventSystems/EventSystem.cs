// Engine stand-in: UnityEngine.EventSystems.EventSystem: the current event system; no input is read and nothing is hit-tested.
using System.Collections.Generic;

namespace UnityEngine.EventSystems
{
    /// <summary>
    /// The scene's event system. <see cref="current"/> is the first enabled one. There is no hit test:
    /// <see cref="IsPointerOverGameObject()"/> answers <see cref="pointerOverGameObject"/>, which only a test sets.
    /// </summary>
    public class EventSystem : UIBehaviour
    {
        private static readonly List<EventSystem> systems = new List<EventSystem>();

        [SerializeField]
        private int m_DragThreshold = 10;

        /// <summary>What IsPointerOverGameObject answers; false unless a test sets it.</summary>
        public bool pointerOverGameObject;

        protected EventSystem()
        {
        }

        public static EventSystem current
        {
            get { return systems.Count > 0 ? systems[0] : null; }
            set
            {
                if (value == null) return;
                systems.Remove(value);
                systems.Insert(0, value);
            }
        }

        public int pixelDragThreshold
        {
            get { return m_DragThreshold; }
            set { m_DragThreshold = value; }
        }

        public bool IsPointerOverGameObject()
        {
            return pointerOverGameObject;
        }

        public bool IsPointerOverGameObject(int pointerId)
        {
            return pointerOverGameObject;
        }

        protected override void OnEnable()
        {
            base.OnEnable();
            if (!systems.Contains(this)) systems.Add(this);
        }

        protected override void OnDisable()
        {
            systems.Remove(this);
            base.OnDisable();
        }

        public override string ToString()
        {
            return "EventSystem '" + name + "': pixelDragThreshold " + pixelDragThreshold + ", pointer over a game object: " + pointerOverGameObject;
        }
    }
}
