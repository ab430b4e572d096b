/*
 * Holds tunable visitor settings in a GameKit data box and also provides the mood time stamps.
 * GetTimeStampFor maps each mood to its fraction in MoodPercents. The other fields hold layout
 * sizes, the bubble scale range, the order size limits, the default waiting time and speed, and
 * the tip amount.
 */
using System;
using UnityEngine;
using Core;

namespace Game.Kitchen.Visitors.Data
{
    public class VisitorSettings : GameKit.Data.SingleDataBox<VisitorSettings>, IMoodTimeStampsProvider
        
    {
        /// <summary>
        /// Returns the fraction tied to the mood: by default 1.0 for Happy, 0.5 for Warried and
        /// 0.25 for Angry. Any other mood value throws ArgumentOutOfRangeException.
        /// </summary>
        public float GetTimeStampFor(VisitorMood mood)
        {
            switch (mood)
            {
                case VisitorMood.Happy:
                    return MoodPercents.HappyPercent;
                case VisitorMood.Warried:
                    return MoodPercents.WarriedPercent;
                case VisitorMood.Angry:
                    return MoodPercents.AngryPercent;
                default:
                    throw new ArgumentOutOfRangeException(nameof(mood), mood, null);
            }
        }

        public MoodTimePercents MoodPercents = new MoodTimePercents()
        {
            HappyPercent = 1.0f,
            WarriedPercent = 0.50f,
            AngryPercent = 0.25f,
        }; 
        
        [Tooltip("Minumum scale of the product in bubble.")]
        public float minOrderedProductScale = 0.5f;
        
        [Tooltip("visitor size")] 
        public Vector2 visitorSize = new Vector2(3.83f, 4.35f);
        
        
        [Tooltip("Y coordinate which corresponds to minimum scalle of ordered product.")]
        public float maxScaleYCoordinate = 3.71f;
        
        /// <summary>
        /// The limits are stored as floats; the defaults allow one to three items per order.
        /// </summary>
        [Tooltip("Minimum/Maximum items in order.")]
        public MinMax OrderLimitation = new MinMax()
        {
            Min = 1f,
            Max = 3f
        };

        [Tooltip("If not setted in congigs visitor should wait for 24 seconds")]
        public int DefaultWaitingTime = 24;

        [Tooltip("If not setted in congigs visitor should wait for 24 seconds")]
        public float DefaultVisitorSpeed = 5;
        
        [Tooltip("Tip ammount")] 
        public float TipAmmount = 20;
    }
}
