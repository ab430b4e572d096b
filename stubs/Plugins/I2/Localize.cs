// Stands in for I2 Localization's Localize component (namespace I2.Loc): holds a term and, when enabled, when the
// term is set and on LocalizeAll, writes its translation into the text component on the same object (TMP_Text or
// UI Text) if the term is found.
using UnityEngine;

namespace I2.Loc
{
    public class Localize : MonoBehaviour
    {
        public string mTerm = string.Empty;

        public string Term
        {
            get { return mTerm; }
            set { SetTerm(value); }
        }

        public void SetTerm(string primary)
        {
            mTerm = primary;
            OnLocalize(true);
        }

        /// <summary>Writes the translation of the term into the object's text; does nothing while disabled or when the term is not found.</summary>
        public void OnLocalize(bool Force = false)
        {
            if (!isActiveAndEnabled) return;
            var translation = LocalizationManager.GetTranslation(mTerm);
            if (translation == null) return;
            var tmpText = GetComponent<TMPro.TMP_Text>();
            if (tmpText != null)
            {
                tmpText.text = translation;
                return;
            }
            var uiText = GetComponent<UnityEngine.UI.Text>();
            if (uiText != null) uiText.text = translation;
        }

        private void OnEnable()
        {
            OnLocalize();
        }
    }
}
