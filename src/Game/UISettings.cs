/*
 * Serializable popup, play button and tutorial timing values set in the inspector; the class
 * stores data only and enforces none of the tooltip rules.
 */
using System;

namespace Game
{
    using UnityEngine;

    [Serializable]
    public class UISettings
    {
        [Tooltip("The amount of seconds of scaling animation while openning or closing popups.")]
        public float popupScalingTime;

        [Tooltip("The amount of seconds of fade out animation while openning or closing popups. Should be less than scaling time.")]
        public float popupFadeOutTime;

        [Tooltip("The amount of seconds of waiting for play button animation.")]
        public float playButtonAnimationDelay;

        [Tooltip("The seconds before showing tutorial on the Meta scene.")]
        public float tutorialMetaDelay;
    }
}
