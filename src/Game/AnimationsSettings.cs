/*
 * Holds animation timing values as a ScriptableObject reached through the static main property.
 * The first access loads the AnimationsSettings asset from a Resources folder and caches it; if no
 * such asset exists, a fresh in-memory instance is created and cached instead.
 */
using System;
using UnityEngine;

namespace Game
{
    [Serializable]
    public class UpgradeAnimationParameters
    {
        [Tooltip("The time in seconds before animation should be started after loading the Kitchen scene.")]
        public float startDelay;
        [Tooltip("The time in seconds of fade out old upgrade image.")]
        public float fadeOutTime;
        [Tooltip("The time in seconds between start of all animation and start of sparks animation.")]
        public float startSparksDelay;
        [Tooltip("The percent of the sparks animation after which appearing animation of new upgrade should be started.")]
        public float appearingStartPercent;
        [Tooltip("The time in seconds of appearing of new upgrade image.")]
        public float appearingTime;
    }

    [Serializable]
    public class EarnItemsAnimation
    {
        [Tooltip("The amount of coins")] 
        public float coinsAmountInPrefab;
    }

    public class AnimationsSettings : ScriptableObject
    {
        static AnimationsSettings instance;

        static readonly string assetName = "AnimationsSettings";

        public UpgradeAnimationParameters upgradeAnimation;

        public EarnItemsAnimation earnItemsAnimation;

        public static AnimationsSettings main
        {
            get
            {
                // Unity's null check is also true for a destroyed object, so a destroyed cached
                // instance is loaded again on the next access.
                if (instance == null)
                {
                    instance = Resources.Load<AnimationsSettings>(assetName);
                    if (instance == null)
                    {
                        // This instance is created in memory only, so its fields hold just the
                        // defaults the type gives them.
                        instance = CreateInstance<AnimationsSettings>();
                    }
                }
                return instance;
            }
        }
    }
}
