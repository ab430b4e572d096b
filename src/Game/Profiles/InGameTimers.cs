/*
 * Holds the named long-running timers as one persisted object. The static constructor loads the
 * shared instance through ObjectFileReader before the type is first used. CreateTimer, RemoveTimer
 * and DropTimers change the list and call SetDirty when they do. Serialization writes and reads
 * the list under the single key "burger.v1.01".
 */
using System;
using System.Collections.Generic;
using Game.Timing;
using System.Linq;
using System.Runtime.Serialization;
using Core;
using UnityEngine;

namespace Game.Profiles
{
    [System.Serializable]
    public class InGameTimers : PersistentData
    {
        public static InGameTimers main { get; private set; }

        static InGameTimers()
        {
            var reader = new ObjectFileReader<InGameTimers>();
            main = reader.ReadData();
        }

        private List<LongRunningTimer> activatedTimers = new List<LongRunningTimer>();

        /// <summary>
        /// Returns the existing timer when the name is already in the list and ignores the new
        /// duration, so repeated calls with one name do not add a second timer; SetDirty runs only
        /// when a timer is added.
        /// </summary>
        public LongRunningTimer CreateTimer(string name, float duration)
        {
            LongRunningTimer timer = GetTimer(name);
            if (timer == null)
            {
                timer = new LongRunningTimer(name, duration);
                activatedTimers.Add(timer);
                SetDirty();
            }

            return timer;
        }
        public LongRunningTimer GetTimer(string name)
        {
            return activatedTimers.FirstOrDefault(t => t.name == name);
        }

        public void RemoveTimer(string name)
        {
            // RemoveAll drops every timer with that name; nothing is marked dirty when none
            // matched.
            if (activatedTimers.RemoveAll(t => t.name == name) > 0)
            {
                SetDirty();
            }
        }

        public override string storagePath => Application.persistentDataPath + "/uisdfj.dat";

        public InGameTimers()
        {
        }

        /// <summary>
        /// Walks the stored entries and reads only the timer list key, ignoring any other entry; if
        /// the key is absent, activatedTimers keeps its empty list from the field initializer.
        /// </summary>
        public InGameTimers(SerializationInfo info, StreamingContext context)
        {
            var enumerator = info.GetEnumerator();
            while (enumerator.MoveNext())
            {

                switch (enumerator.Current.Name)
                {
                    case "burger.v1.01":
                        activatedTimers = (List<LongRunningTimer>)info.GetValue("burger.v1.01", typeof(List<LongRunningTimer>));
                        break;
                }
            }
        }

        [OnDeserialized]
        private void OnDeserialization(StreamingContext context)
        {
        }

        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            info.AddValue("burger.v1.01", activatedTimers);
        }

        public void DropTimers()
        {
            // Timers are stopped before the list is cleared, and SetDirty runs even when the list
            // was already empty.
            foreach (var t in activatedTimers)
            {
                t.Stop();
            }
            activatedTimers.Clear();
            SetDirty();
        }
    }
}
