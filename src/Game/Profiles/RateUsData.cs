/*
 * Decides when to ask the player to rate the game and keeps that state in profile_rh.dat. The
 * first prompt comes after 5 finished levels. If the player dismisses a prompt, the next one comes
 * 10 levels later. Prompts stop once the player rates, or after more than 5 dismissals.
 */
using Core;
using System;
using System.Runtime.Serialization;
using UnityEngine;

namespace Game.Profiles
{
  [Serializable]
  public class RateUsData : PersistentData
  {
    public override string storagePath => Application.persistentDataPath + "/profile_rh.dat";

    /// <summary>
    /// Stays true until the player rates or the ignore count reaches 6.
    /// </summary>
    public bool NeedWatch => !_isSet && ! (_ignoreCount > MAX_IGNORE);
    /// <summary>
    /// Needs the countdown at exactly 0; PlayerFinishLevel keeps decrementing past it.
    /// </summary>
    public bool NeedShow => NeedWatch && _levelsToShowLeft == 0;

    private const int FIRTS_SHOW = 5;
    private const int REPEATE_SHOW = 10;
    private const int MAX_IGNORE = 5;

    private bool _isSet = false;
    private int _ignoreCount = 0;
    private bool _isFirstShown = false;
    private int _levelsToShowLeft = 0;

    public RateUsData()
    {
      _levelsToShowLeft = FIRTS_SHOW;
      _ignoreCount = 0;
    }

    public RateUsData(SerializationInfo info, StreamingContext context)
    {
      SerializationInfoEnumerator enumerator = info.GetEnumerator();
      while (enumerator.MoveNext())
      {
        string name = enumerator.Current.Name;
        switch (name)
        {
          case "Bur_r":
             _isSet =  info.GetBoolean(name);
            break;
          case "Bur_r2":
             _isFirstShown =  info.GetBoolean(name);
            break;
          case "Bur_r3":
             _levelsToShowLeft = info.GetInt32(name);
            break;
          case "Bur_r4":
             _ignoreCount =  info.GetInt32(name);
            break;
        }
      }
    }
    
    [OnDeserialized]
    private void OnDeserialization(StreamingContext context)
    {
    }

    /// <summary>
    /// Clears the rated flag and restarts the first-show countdown, but keeps the ignore count.
    /// </summary>
    public void Reset()
    {
      _isSet = false;
      _levelsToShowLeft = FIRTS_SHOW;
      _isFirstShown = false;
      SetDirty();
    }

    public override void GetObjectData(SerializationInfo info, StreamingContext context)
    {
      info.AddValue("Bur_r", _isSet);
      info.AddValue("Bur_r2", _isFirstShown);
      info.AddValue("Bur_r3", _levelsToShowLeft);
      info.AddValue("Bur_r4", _ignoreCount);
    }

    /// <summary>
    /// isset true marks the game as rated; false counts as one more dismissal. A finished countdown
    /// restarts at REPEATE_SHOW, so after dismissing at 0 the next prompt is 10 levels away.
    /// </summary>
    public void Drop(bool isset)
    {
      _isSet = isset;
      if (!_isSet)
        _ignoreCount++;
      if (_levelsToShowLeft == 0)
        _levelsToShowLeft = REPEATE_SHOW;
      SetDirty();
    }
    
    public void PlayerFinishLevel()
    {
      _levelsToShowLeft--;
      SetDirty();
    }

    public override string ToString()
    {
      var text = "Set " + _isSet.ToString() + "\n";
      text += "First " + _isFirstShown.ToString() + "\n";
      text += "IgnoreCount " + _ignoreCount + "\n";
      text += "LevelsToShow " + _levelsToShowLeft + "\n";
      text += "Need Show " + NeedShow.ToString() + "\n";
      text += "Need Watch " + NeedWatch.ToString() + "\n";
      return text;
    }
  }
}
