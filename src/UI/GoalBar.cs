/*
 * Shows a level's goal as an icon and a number. Callers only assign the two write-only properties:
 * type swaps the icon sprite and maxValue rewrites the text. The three sprites and both UI
 * elements must be assigned in the Inspector before either setter runs.
 */
using System;
using Game.Data.Levels;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace UI
{
    public class GoalBar : MonoBehaviour
    {
        [Header("Sprites")]
        [Tooltip("The sprite which is used to show the money goal.")]
        public Sprite moneySprite;
        [Tooltip("The sprite which is used to show the likes goal.")]
        public Sprite likesSprite;
        [Tooltip("The sprite which is used to show the products amount goal.")]
        public Sprite productsSprite;

        [Header("Elements")]
        [Tooltip("Used to show the current goal parameter value.")]
        public TextMeshProUGUI goalValue;
        [Tooltip("Used to show the current goal icon.")]
        public Image goalIcon;

        /// <summary>
        /// Write-only: it picks one of the three serialized sprites for the goal kind and keeps no
        /// copy of the value.
        /// </summary>
        public LevelGoalType type
        {
            set
            {
                switch (value)
                {
                    case LevelGoalType.Money:
                        goalIcon.sprite = moneySprite;
                        break;
                    case LevelGoalType.Likes:
                        goalIcon.sprite = likesSprite;
                        break;
                    case LevelGoalType.Products:
                        goalIcon.sprite = productsSprite;
                        break;
                    default:
                        // Any enum value without a sprite, including a value cast from an unlisted
                        // integer, throws instead of leaving the previous icon.
                        throw new ArgumentOutOfRangeException(nameof(value), value, null);
                }
            }
        }

        /// <summary>
        /// Virtual so subclasses can show the number differently; here 250 becomes the text "250"
        /// with no formatting.
        /// </summary>
        public virtual int maxValue
        {
            set => goalValue.text = value.ToString();
        }
    }
}
