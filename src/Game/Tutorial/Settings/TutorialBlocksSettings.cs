/*
 * Asset holding the data for three kinds of tutorial blocks: independent ones tied to a start
 * scene, a level and a finish event, situational ones started by an event, and dialog ones looked
 * up by id. Every block lists its steps and the actions to run after given steps. Independent and
 * situational blocks also share a start event and a delay in seconds through
 * TutorialBlockDataWithDelay.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Game.Tutorial.Settings
{
    [Serializable]
    public class TutorialStepData
    {
        [Tooltip("The id of the tutorial step.")]
        public string id;
        [GameEvent, Tooltip("Start event of the tutorial step.")]
        public string startEvent;
        [GameEvent, Tooltip("Final event of the tutorial step.")]
        public string finalEvent;
        [Tooltip("If true than game should be paused while tutorial step is shown.")]
        public bool isGamePaused;
    }

    [Serializable]
    public class IndependentTutorialBlockData : TutorialBlockDataWithDelay
    {
        [Tooltip("The scene on which tutorial should be started.")]
        public Scene startScene;
        [GameEvent, Tooltip("The event after which tutorial should be written to profile as finished.")]
        public string finishEvent;
        [Tooltip("The id of level at which this tutorial should be shown.")]
        public string levelId;
    }

    [Serializable]
    public class SituationalTutorialBlockData : TutorialBlockDataWithDelay
    {
        [GameEvent, Tooltip("The event that starts situational tutorial block.")]
        public string situationalEvent;
    }

    [Serializable]
    public class TutorialBlockDataWithDelay : TutorialBlockData
    {
        [GameEvent, Tooltip("The event after which tutorial block can be started")]
        public string startEvent;
        [Tooltip("The amount in seconds of delay before tutorial will start.")]
        public float delay;
    }

    [Serializable]
    public class TutorialBlockData
    {
        [Tooltip("The id of the tutorial block.")]
        public string id;
        [Tooltip("The list of the ids of the tutorial steps.")]
        public List<TutorialStepData> steps = new List<TutorialStepData>();
        [Tooltip("The list of the actions that should be run during this tutorial block.")]
        public List<TutorialActionData> actions = new List<TutorialActionData>();
    }

    public class TutorialBlocksSettings : ScriptableObject
    {
        /// <summary>
        /// Lists start initialized, so a new asset begins with empty, non-null lists.
        /// </summary>
        public List<IndependentTutorialBlockData> independentTutorials = new List<IndependentTutorialBlockData>();
        public List<SituationalTutorialBlockData> situationalTutorials = new List<SituationalTutorialBlockData>();
        public List<TutorialBlockData> dialogTutorials = new List<TutorialBlockData>();

        public int totalIndependentTutorials => independentTutorials.Count;

        public IndependentTutorialBlockData GetIndependentTutorialData(int index)
        {
            // An index past the end returns null instead of throwing, so with 3 blocks index 3
            // gives null; a negative index still throws.
            if (index < totalIndependentTutorials)
            {
                return independentTutorials[index];
            }

            return null;
        }

        public TutorialBlockData GetDialogTutorialData(string id)
        {
            // First throws when no dialog block has the id; with duplicate ids the earliest entry
            // wins.
            return dialogTutorials.First(t => t.id == id);
        }
    }
}
