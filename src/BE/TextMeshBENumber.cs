using UnityEngine;

namespace BE
{
    /// <summary>
    /// Class which control number component on base extenstion
    /// </summary>
    [RequireComponent(typeof(TMPro.TextMeshProUGUI))]
    public class TextMeshBENumber : BENumber
    {
        [SerializeField] private TMPro.TextMeshProUGUI textMesh;

        /// <summary>
        /// Method, where you push any text 
        /// </summary>
        public override string numberText { set => textMesh.text = value; }

        /// <summary> Reset method set init value in current object </summary>
        private void Reset()
        {
            // Runs in the editor when the component is added or reset, prefilling the reference
            // from the required TextMeshProUGUI.
            textMesh = GetComponent<TMPro.TextMeshProUGUI>();
        }

        /// <summary> Awake method set component of current object when this object will be spawned </summary>
        private void Awake()
        {
            // A reference set in the Inspector is kept. Only an unassigned field is looked up on
            // this object.
            if (textMesh == null) textMesh = GetComponent<TMPro.TextMeshProUGUI>();
        }
    }
}
