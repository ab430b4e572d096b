/*
 * Formats a time as two-digit parts joined by " : ", showing only the parts enabled by the three
 * flags. SetTime writes that string, and SetStringID writes a translated text into the same label
 * instead. The label comes from the Inspector, from Reset, or from a lazy lookup of the first
 * TextMeshProUGUI in children.
 */
using System.Text;
using TMPro;
using UnityEngine;

namespace UI
{
    public class TimeBar : MonoBehaviour
    {
        [Tooltip("Wheather to show or not the hours part.")]
        public bool showHours = true;
        [Tooltip("Wheather to show or not the minutes part.")]
        public bool showMinutes = true;
        [Tooltip("Wheather to show or not the seconds part.")]
        public bool showSeconds = true;

        [SerializeField] private TextMeshProUGUI _textTime;

        protected TextMeshProUGUI TextTime
        {
            get
            {
                if (_textTime == null)
                    _textTime = GetComponentInChildren<TextMeshProUGUI>();

                return _textTime;
            }
        }

        /// <summary>
        /// Unity calls Reset in the editor when the component is added or reset, which prefills the
        /// label reference.
        /// </summary>
        private void Reset()
        {
            _textTime = GetComponentInChildren<TextMeshProUGUI>();
        }

        /// <summary>
        /// With hours hidden, 5 minutes and 7 seconds gives "05 : 07". D2 only pads, so 125 hours
        /// stays "125". With every flag off the text becomes empty.
        /// </summary>
        public void SetTime(int hours, int minutes, int seconds)
        {
            StringBuilder text = new StringBuilder("");

            if (showHours)
            {
                text.AppendFormat("{0:D2}", hours);
            }

            if (showMinutes)
            {
                if (showHours)
                {
                    text.Append(" : ");
                }

                text.AppendFormat("{0:D2}", minutes);
            }

            if (showSeconds)
            {
                if (showMinutes || showHours)
                {
                    text.Append(" : ");
                }

                text.AppendFormat("{0:D2}", seconds);
            }

            // The string is built before this check, but nothing is written if no label could be
            // found.
            if (TextTime == null)
            {
                    Debug.LogError("time is null");
                    return;
            }

            TextTime.text = text.ToString();
        }

        /// <summary>
        /// Replaces the time with the translation of "UI/" plus the id.
        /// </summary>
        public void SetStringID(string textId)
        {
            TextTime.text = I2.Loc.LocalizationManager.GetTranslation("UI/" + textId);
        }
    }
}
