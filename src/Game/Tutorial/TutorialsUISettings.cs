/*
 * Per-step layout data for the tutorial overlay: each step id gets a highlight circle, an optional
 * second circle, a hand pointer and a dialog, each with visibility, position, offset and scale.
 * The asset is loaded from Resources on the first access to main and kept in a static field.
 * Tutorial actions look entries up by id and may overwrite positions at run time, which changes
 * the shared in-memory asset for every later reader.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Game.Tutorial
{
    [Serializable]
    public class TutorialPositionParameters
    {
        [Tooltip("True if this tutorial element should be shown.")]
        public bool isShown;
        [Tooltip("The position of this tutorial element on the screen.")]
        public Vector2 position;
        [Tooltip("The name of tutorial element on the screen.")]
        public string ObjectName;
        [Tooltip("The offset for position of this tutorial element on the screen.")]
        public Vector2 Offset;
        [Tooltip("If  tutorial element on the screen as uprdades.")]
        public bool HasUpgardes;
        /// <summary>
        /// Defaults to 1 for newly added entries.
        /// </summary>
        [Tooltip("The scale of the tutorial element.")]
        public float scale = 1f;
    }

    [Serializable]
    public class TutorialHandParameters : TutorialPositionParameters
    {
        [Tooltip("True if hand is reflected by horizontal.")]
        public bool isReflected;
        [Tooltip("The name of the hand animation.")]
        public string animationName;
    }

    [Serializable]
    public class TutorialDialogParameters : TutorialPositionParameters
    {
        [Tooltip("The localization key of the tutorial dialog text.")]
        public string text;
        [Tooltip("True if blackout should be shown.")]
        public bool isBlackoutShown;
    }

    [Serializable]
    public class TutorialUIParameters
    {
        [Tooltip("The id of the tutorial step. Used to set up tutorial scenarios.")]
        public string id;
        [Tooltip("The parameters of the tutorial circle for this tutorial step.")]
        public TutorialPositionParameters circleParameters;
        [Tooltip("The parameters of the tutorial hand for this tutorial step.")]
        public TutorialHandParameters handParameters;
        [Tooltip("The parameters of the additional tutorial circle for this tutorial step.")]
        public TutorialPositionParameters secondCircleParameters;
        [Tooltip("The parameters of the tutorial dialog for this tutorial step.")]
        public TutorialDialogParameters dialogParameters;
        [Tooltip("The parameters of the tutorial for dont block raycast.")]
        public bool dontBlockRaycast;
    }

    public class TutorialsUISettings : ScriptableObject
    {
        public List<TutorialUIParameters> tutorials;

        private static readonly string assetPath = "Tutorial/TutorialUISettings";
        private static TutorialsUISettings instance;
        public static TutorialsUISettings main
        {
            get
            {
                // Unity's overloaded null check also treats a destroyed asset as null, so the
                // asset is loaded again in that case.
                if (instance == null)
                {
                    instance = Resources.Load<TutorialsUISettings>(assetPath);
                    if (instance == null)
                    {
                        // Falls back to a new instance when no asset exists at that path, so main
                        // does not return null.
                        instance = CreateInstance<TutorialsUISettings>();
                    }
                }
                return instance;
            }
        }

        public TutorialUIParameters GetSettings(string id)
        {
            // First throws when no entry has the id; with duplicate ids the earliest entry wins.
            return tutorials.First(t => t.id == id);
        }
    }
}
