/*
 * Horizontal fill bar with a text label that shows progress either as "current/max" or as a whole
 * percentage. The display style is picked per instance in the inspector. Awake forces the image
 * into horizontal fill mode so that fillAmount drives its width.
 */
using System;
using DG.Tweening;
using TMPro;
using UI.City;
using UnityEngine;
using UnityEngine.UI;

namespace UI.City
{
    public class ProgressBar : MonoBehaviour
    {

        [SerializeField] 
        [Tooltip("Used to show percent progress")]
        private Image progress;
        [Tooltip("Used to show text of progress")]
        [SerializeField]
        private TextMeshProUGUI valueText;
        [Tooltip("How show text info")]
        [SerializeField]
        private TextProgressTYpe TextType;

        private void Awake()
        {
            progress.type = Image.Type.Filled;
            progress.fillMethod = Image.FillMethod.Horizontal;
        }

        public void SetProgress(int currentValue, int maxValue)
        {
            // Example: 3 of 4 gives a fill of 0.75 and the label "3/4" or "75%". Unity clamps
            // fillAmount to 0..1, so 5 of 4 shows "5/4" but "100%".
            progress.fillAmount = (float) currentValue / maxValue;
            switch(TextType)
            {
                case TextProgressTYpe.Numeric:
                {
                    valueText.text = currentValue + "/" + maxValue;
                    break;
                }

                case TextProgressTYpe.Percent:
                {
                    // Reads the clamped fill back, so the percentage never leaves 0..100.
                    valueText.text = Mathf.RoundToInt(progress.fillAmount * 100) + "%";
                    break;
                }
                
                default:
                    // Reached only if the serialized value does not match either enum member.
                    throw new ArgumentOutOfRangeException();
            }
        }


#region Inner Types

        private enum TextProgressTYpe
        {
            Numeric,
            Percent,
        }

#endregion
    }
}
