/*
 * Records tutorial progress in tutorial.dat: a counter for the next linear tutorial block and the
 * ids of finished situational tutorials. The static constructor loads the shared instance the
 * first time the type is used. GetObjectData and the deserialization constructor use the same two
 * keys.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using Core;
using UnityEngine;

namespace Game.Profiles
{
  [Serializable]
  public class TutorialData : PersistentData
  {
    public static TutorialData main { get; private set; }

    /// <summary>
    /// Runs once, before first use of TutorialData, so main is read from disk only once per run.
    /// </summary>
    static TutorialData()
    {
      var sceneTutorialReader = new ObjectFileReader<TutorialData>();
      main = sceneTutorialReader.ReadData();
    }

    public List<string> completedSituationalTutorials = new List<string>();

    public TutorialData()
    {
    }

    public void Reset()
    {
      // Profile.DropProfile calls this when it resets a profile, to return to the first block with
      // no situational tutorials done.
      nextTutorialBlockNumber = 0;
      completedSituationalTutorials.Clear();
      SetDirty();
    }

    public int nextTutorialBlockNumber { get; set; }
    public void FinishTutorialBlock()
    {
      // Blocks are counted in order; the caller decides which block a number means.
      nextTutorialBlockNumber++;
      SetDirty();
    }

    public bool IsSituationalTutorialFinished(string tutorialId)
    {
      return completedSituationalTutorials.Contains(tutorialId);
    }

    public void FinishSituationalTutorial(string tutorialId)
    {
      // Appends without a duplicate check, so a tutorial finished twice is listed twice.
      completedSituationalTutorials.Add(tutorialId);
      SetDirty();
    }

    public override string storagePath => Application.persistentDataPath + "/tutorial.dat";

    public TutorialData(SerializationInfo info, StreamingContext context)
    {
      var enumerator = info.GetEnumerator();

      // Keys not found leave the defaults: block 0 and an empty list.
      while (enumerator.MoveNext())
      {
        switch (enumerator.Current.Name)
        {
          case "burger.v1.01":
            nextTutorialBlockNumber = info.GetInt32("burger.v1.01");
            break;
          case "burger.v1.02":
            completedSituationalTutorials = info.GetValue("burger.v1.02", typeof(List<string>)) as List<string>;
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
      info.AddValue("burger.v1.01", nextTutorialBlockNumber);
      info.AddValue("burger.v1.02", completedSituationalTutorials);
    }
  }
}
