/*
 * Serializable tutorial tuning values set in the inspector; the class holds data only and has no
 * logic.
 */
using System;
using UnityEngine;

namespace Game
{
    [Serializable]
    public class TutorialSettings
    {
        [Tooltip("The factor of decreasing the time of cooking pancake during the tutorial.")]
        public float cookingDecreaseFactor;
        [Tooltip("The moment while cooking when visitor should be spawned for tutorial action.")]
        public float momentOfSpawningDuringCooking;
    }
}
