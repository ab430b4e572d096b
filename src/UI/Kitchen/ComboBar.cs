/*
 * Exposes write-only level and progress properties that push combo state onto a text field and a
 * fill image.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace UI.Kitchen
{
    public class ComboBar : MonoBehaviour
    {
        [Header("UI Elements")]
        [Tooltip("Used to show the total number of orders which was given to visitors during the current combo loop.")]
        public TextMeshProUGUI levelField;
        [Tooltip("Used to animate combo timer.")]
        public Image progressField;

        public int level
        {
            set
            {
                // A level of zero or below hides the number, though its text is still updated.
                levelField.gameObject.SetActive(value > 0);
                levelField.text = value.ToString();
            }
        }

        public float progress
        {
            set
            {
                progressField.fillAmount = value;
            }
        }
    }
}
