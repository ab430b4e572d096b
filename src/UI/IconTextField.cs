/*
 * Base for icon-plus-label widgets: SetText writes to the first TextMeshProUGUI found on this
 * object or its children, and SetActive shows or hides the whole object.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace UI
{
    public class IconTextField : MonoBehaviour
    {
        protected TextMeshProUGUI textFieldVar;

        /// <summary>
        /// The first access looks the label up and caches it. If none exists, it stays null, the
        /// search repeats on every access, and SetText then fails.
        /// </summary>
        protected TextMeshProUGUI textField
        {
            get
            {
                if (textFieldVar == null) 
                    textFieldVar = GetComponentInChildren<TextMeshProUGUI>();
                
                return textFieldVar;
            }
        }

        public void SetActive(bool isActive)
        {
            gameObject.SetActive(isActive);
        }
        
        public void SetText(string text)
        {
            textField.text = text;
        }
    }
}
