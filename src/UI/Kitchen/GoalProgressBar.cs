/*
 * Goal bar that shows progress as "value / max" text and, when a fill image is assigned, as a fill
 * ratio.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace UI.Kitchen
{
    public class GoalProgressBar : GoalBar
    {
        [Tooltip("Used to vizualize a goal progress.")]
        public Image progressBar;

        private int goalMaxValue;
        
        public override int maxValue
        {
            set
            {
                goalMaxValue = value;
            }
        }

        public int value
        {
            set
            {
                goalValue.text = string.Format("{0} / {1}", value, goalMaxValue);
                if (progressBar != null)
                {
                    // Float division gives the fill ratio. A value of 3 with a maximum of 10 shows
                    // "3 / 10" and fills 0.3, so maxValue must be set first.
                    progressBar.fillAmount = (float)value / goalMaxValue;
                }
            }
        }
    }
}
