/*
 * Tracks active and completed task ids and a flag for unseen tasks, saved in profile_s.dat. Saving
 * writes a version, a check string built from the lists and the flag, and the three values. After
 * loading, the check string is rebuilt from what was read, and if it differs from the stored one,
 * all task data is cleared.
 */
using Core;
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using UnityEngine;

namespace Game.Profiles
{
  [Serializable]
  public class TasksData : PersistentData
  {
    private const int VERSION = 1;

    protected int loadedVersion;
    protected string loadedCheckSum;

    public TasksData()
    {
    }

    public bool hasNewTasks { get; private set; }

    public List<string> completedTasks = new List<string>();
    public List<string> activeTasks = new List<string>();

    public override string storagePath => Application.persistentDataPath + "/profile_s.dat";

    public void Reset()
    {
      completedTasks.Clear();
      activeTasks.Clear();
      hasNewTasks = false;
      SetDirty();
    }

    public List<string> GetActiveTasks() => activeTasks;

    /// <summary>
    /// Appends the id without checking for duplicates and marks that new tasks exist.
    /// </summary>
    public void ActivateTask(string id)
    {
      hasNewTasks = true;
      activeTasks.Add(id);
      SetDirty();
    }

    public void SetAllTasksAsReviewed()
    {
      hasNewTasks = false;
      SetDirty();
    }

    public void CompleteTask(string id)
    {
      // A task already completed is left alone; otherwise it moves from the active list to the
      // completed one.
      if (completedTasks.Contains(id))
      {
        return;
      }
      activeTasks.Remove(id);
      completedTasks.Add(id);
      SetDirty();
    }

    public bool IsActiveTask(string dTaskUniqueId)
    {
      return activeTasks.Contains(dTaskUniqueId);
    }

    public bool IsTaskCompleted(string id)
    {
      return completedTasks.Contains(id);
    }

    public TasksData(SerializationInfo info, StreamingContext context)
    {
      var enumerator = info.GetEnumerator();
      // These two keys are read directly, so GetInt32 and GetString throw SerializationException
      // if the file lacks them.
      loadedVersion = info.GetInt32("v");
      loadedCheckSum = info.GetString("hash");
      
      while (enumerator.MoveNext())
      {
        var name = enumerator.Current.Name;
        
        switch (name)
        {
          case "burger.v1.1":
            completedTasks = info.GetValue(name, typeof(List<string>)) as List<string>;
            break;
          case "burger.v1.2":
            activeTasks = info.GetValue(name, typeof(List<string>)) as List<string>;
            break;
          case "burger.v1.3":
            hasNewTasks = info.GetBoolean(name);
            break;
        }
      }

    }

    [OnDeserialized]
    private void OnDeserialization(StreamingContext context)
    {
      // A mismatch resets both lists and the flag, and marks the data dirty.
      if (GetCheckSum(loadedVersion) != loadedCheckSum)
      {
        Reset();
      }
    }

    public override void GetObjectData(SerializationInfo info, StreamingContext context)
    {
      info.AddValue("v", VERSION);
      info.AddValue("hash", GetCheckSum(VERSION));
      info.AddValue("burger.v1.1", completedTasks);
      info.AddValue("burger.v1.2", activeTasks);
      info.AddValue("burger.v1.3", hasNewTasks);
    }

    private string GetCheckSum(int version)
    {
      // Concatenates a fixed prefix, completed ids, a separator, active ids and the flag, in list
      // order, so reordering either list changes the result.
      string startString = "8jdHjd^G(l";
      foreach (var t in completedTasks)
      {
        startString += t;
      }
      startString += "KSH7dh%hsk";
      foreach (var a in activeTasks)
      {
        startString += a;
      }
      startString += "JKS^hkdus0" + hasNewTasks;
      return startString;
    }
  }
}
