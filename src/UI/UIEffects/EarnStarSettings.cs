/*
 * Serializable group of float settings shown under "Apeare" and "Flying" headers in the Inspector.
 * Each Range attribute limits only the Inspector slider: delayBeforeScale, for example, slides
 * from 0 to 10 with a default of 2. Values assigned from code are not clamped.
 */
using UnityEngine;

namespace UI.UIEffects
{
    [System.Serializable]
    public class EarnStarSettings
    {
        [Header("Apeare settings")]
        [Range(0.01f, 3f)]
        public float apearStartScale = 0.3f;
        [Range(0f, 10f)]
        public float delayBeforeScale = 2f;
        [Range(0.01f, 3f)]
        public float apearEndScale = 1f;
        [Range(0f, 3f)]
        public float apeareScaleDuration = 0.7f;             

        [Header("Flying settings")]
        [Range(0.01f, 3f)]
        public float delayBeforeFlying = 1f;
        [Range(0.01f, 3f)]
        public float flyingDuration = 1.2f;
        [Range(0.01f, 3f)]
        public float flyingEndScale = 0.3f;
    }
}
