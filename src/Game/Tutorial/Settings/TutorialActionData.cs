/*
 * Inspector data naming one tutorial action class and the step id after which it runs; it holds
 * only serialized fields.
 */
using System;

namespace Game.Tutorial.Settings
{
    [Serializable]
    public class TutorialActionData
    {
        [UnityEngine.Tooltip("The name of the tutorial action class.")]
        public string name;
        [UnityEngine.Tooltip("The id of tutorial step after which this action should be run.")]
        public string stepId;
    }
}
