// Engine stand-in: UnityEngine.Canvas, CanvasGroup and CanvasRenderer, plain holders; nothing is drawn.
namespace UnityEngine
{
    /// <summary>The root of a UI hierarchy. Only its presence and <c>enabled</c> matter here.</summary>
    [RequireComponent(typeof(RectTransform))]
    public sealed class Canvas : Behaviour
    {
    }

    /// <summary>
    /// Groups the UI under it: <see cref="interactable"/> false makes the Selectables below it not interactable.
    /// </summary>
    public sealed class CanvasGroup : Behaviour
    {
        [SerializeField]
        private float m_Alpha = 1f;

        [SerializeField]
        private bool m_Interactable = true;

        [SerializeField]
        private bool m_BlocksRaycasts = true;

        public float alpha
        {
            get { return m_Alpha; }
            set { m_Alpha = Mathf.Clamp01(value); }
        }

        public bool interactable
        {
            get { return m_Interactable; }
            set { m_Interactable = value; }
        }
    }

    /// <summary>The component a Graphic requires; it renders nothing here.</summary>
    public sealed class CanvasRenderer : Component
    {
    }
}
