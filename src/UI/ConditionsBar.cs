/*
 * Shows one icon on a UI bar for a level's flag set of conditions. It picks a sprite from the
 * flags set on the value and hides the whole bar when none of the three known flags is present.
 */
using Game.Data.Levels;
using UnityEngine;
using UnityEngine.UI;

namespace UI
{
    /// <summary> Class control the id visibility and the mini icon of UI element </summary>
    public class ConditionsBar : MonoBehaviour
    {
        [Header("Condition Sprites")]
        [Tooltip("Used to indicate that not spoiled condition is activated.")]
        public Sprite spoiled;
        [Tooltip("Used to indicate that not use trash bin condition is activated.")]
        public Sprite trashBin;
        [Tooltip("Used to indicate that avoid disappointed visitors condition is activated.")]
        public Sprite disappointed;
        
        [Header("Elements")]
        [Tooltip("Used to show the current level condition icon.")]
        public Image conditionIcon;
        /// <summary> Method for setting a mini icon type </summary>
        public ConditionLevel type
        {
            set
            {
                gameObject.SetActive(true);
                // The flags are checked in a fixed order, Spoiled, then Dissapointed, then
                // RemoveToTrash, and only one icon is shown. For example, Spoiled together with
                // RemoveToTrash shows the spoiled sprite.
                if(value.HasFlag(ConditionLevel.Spoiled))
                {
                    conditionIcon.sprite = spoiled;
                }
                else if(value.HasFlag(ConditionLevel.Dissapointed))
                {
                    conditionIcon.sprite = disappointed;
                }
                else if(value.HasFlag(ConditionLevel.RemoveToTrash))
                {
                    conditionIcon.sprite = trashBin;
                }
                else
                {
                    // With none of the three flags, the bar is hidden and the icon keeps its
                    // earlier sprite.
                    gameObject.SetActive(false);
                }
                
                // This resizes the image to its sprite's size, and it also runs when the bar is
                // hidden.
                conditionIcon.SetNativeSize();
            }
        }
    }
}
