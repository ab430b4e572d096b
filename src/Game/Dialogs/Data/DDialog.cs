/*
 * Describes one dialog from the DDialogs config: its ID, its replica count, an optional tutorial
 * to start when it closes, and task IDs that must all be completed before it shows.
 */
using System;
using GameKit.Data;
using UnityEngine;
using System.Collections.Generic;
using Core.Data;
using Newtonsoft.Json;

namespace Game.Dialogs.Data
{
    [Serializable]
    [JsonConfig("DDialogs", false)]
    public class DDialog : IDataObject
    {
        [JsonIgnore]
        public string UniqueID
        {
            get { return _id; }
            set { _id = value; }
        }

        [JsonProperty("ID")]
        string _id;

        /// <summary>
        /// A count of N makes KicthenDialog load replicas ID_1 through ID_N.
        /// </summary>
        public int ReplicasCount;

        [JsonProperty("TutorialId")]
        public string TutorialID;

        [JsonProperty("LockTasks")]
        public List<string> LockQuests;
    }
}
