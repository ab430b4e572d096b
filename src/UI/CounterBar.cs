using Game.Data.Levels;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace UI
{
    /// <summary> Class control the counter value and mini icon of UI element </summary>
    public class CounterBar : MonoBehaviour
    {
        [Header("Sprites")]
        [Tooltip("The sprite which is used to show the visitors counter.")]
        public Sprite visitorsSprite;
        [Tooltip("The sprite which is used to show the timer counter.")]
        public Sprite timerSprite;
        
        [Header("UI Elements")]
        [Tooltip("Used to show the counter type icon.")]
        public Image counterIcon;
        [Tooltip("Used to show the counter value.")]
        public TextMeshProUGUI counterValue;
        /// <summary> Method for setting a mini icon type </summary>
        public CounterType type
        {
            set
            {
                // Any other CounterType value leaves the previous sprite in place, though it is
                // still resized below.
                switch (value)
                {
                    case CounterType.Visitors:
                        counterIcon.sprite = visitorsSprite;
                        break;
                    case CounterType.Timer:
                        counterIcon.sprite = timerSprite;
                        break;
                }
                
                counterIcon.SetNativeSize();
            }
        }
        /// <summary> Method for setting a counter value </summary>
        public int value { set => counterValue.text = value.ToString(); }
    }
}
