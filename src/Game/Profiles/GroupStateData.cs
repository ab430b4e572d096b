/*
 * Keeps a boolean flag per group name in two parallel lists, where the name at each index owns the
 * state at the same index and every lookup is a linear search.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace Game.Profiles
{
    [System.Serializable]
    [DataContract]
    public class GroupStateData
    {
        [DataMember(Name = "groupNames")]
        private List<string> groupNames = new List<string>();
        [DataMember(Name = "states")]
        private List<bool> states = new List<bool>();

        /// <summary>
        /// An unknown name reads as false, the same as a stored false; HasState is what tells the
        /// two apart.
        /// </summary>
        public bool GetState(string groupName)
        {
            var idx = groupNames.FindIndex(o => o == groupName);
            return idx < 0 ? false : states[idx];
        }

        public void SetState(string groupName, bool state)
        {
            var idx = groupNames.FindIndex(o => o == groupName);
            // Adding to both lists together keeps their indexes aligned, which GetState relies on.
            if (idx < 0)
            {
                groupNames.Add(groupName);
                states.Add(state);
            }
            else
            {
                states[idx] = state;
            }
        }
        public bool HasState(string groupName)
        {
            var idx = groupNames.FindIndex(o => o == groupName);
            return idx < 0 ? false : true;
        }
    }
}
