/*
 * Stores a skin name and a numeric state for each game object name in three parallel lists that
 * share one index. Every method finds the object's index in goNames and reads, writes or removes
 * that index in all three lists. This keeps the lists the same length.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace Game.Profiles
{
  [Serializable]
  [DataContract]
  public class SkinStateData
  {
    [DataMember(Name = "goNames")]
    List<string> goNames = new List<string>();

    [DataMember(Name = "skins")]
    List<string> skins = new List<string>();

    [DataMember(Name = "states")]
    List<int> states = new List<int>();

    public string GetStateName(string goName)
    {
      // Returns null for an object with no saved entry; GetState returns 0 in that case.
      var index = goNames.FindIndex(o => o == goName);
      if (index >= 0)
        return skins[index];
      return null;
    }

    public int GetState(string goName)
    {
      var index = goNames.FindIndex(o => o == goName);
      if (index >= 0)
        return states[index];
      return 0;
    }

    public void SetObjectState(string goName, string skinName, int state)
    {
      // Adds an object not seen before to all three lists at once, or overwrites both values in
      // place, so there is at most one entry per object.
      var index = goNames.FindIndex(o => o == goName);
      if (index < 0)
      {
        goNames.Add(goName);
        states.Add(state);
        skins.Add(skinName);
        return;
      }
      states[index] = state;
      skins[index] = skinName;
    }

    public bool HasSavedState(string goName)
    {
      var index = goNames.FindIndex(o => o == goName);
      return index > -1;
    }

    public void DeleteState(string goName)
    {
      // Removes the same index from every list to keep them aligned.
      var index = goNames.FindIndex(o => o == goName);
      if (index >= 0)
      {
        goNames.RemoveAt(index);
        skins.RemoveAt(index);
        states.RemoveAt(index);
      }
    }
  }
}
