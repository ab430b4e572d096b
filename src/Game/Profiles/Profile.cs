/*
 * Holds the player's saved progress: attempts, booster counts and locks, kitchen upgrades, level
 * and chapter progress, daily bonus day, names, consent flag and per-object skin and group states.
 * The static main property reads it once from profile.dat and, if the read succeeds, registers
 * SyncSaveDataWithConfigs so the level and chapter helpers receive config data once DataManager is
 * ready. GetObjectData writes fixed keys plus a checksum, and the deserialization constructor
 * reads the same keys back. A bad cast or a checksum mismatch resets the profile through
 * DropProfile. Mutators call SetDirty after changing state.
 */
using Core;
using Core.Data;
using Core.Data.Levels;
using Core.Security;
using Game.Boosters;
using GameKit.Data.Provider;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using System;
using Core.Utils;
using UnityEngine;

namespace Game.Profiles
{
  [Serializable]
  public class Profile : PersistentData
  {
    /// <summary>
    /// Set to true only by main's fallback path after a failed read; nothing in this class reads
    /// it.
    /// </summary>
    public bool DeleteProfile;

    private static Profile _main;

    /// <summary>
    /// Loads on first access and caches the result, including a fallback instance, for all later
    /// calls.
    /// </summary>
    public static Profile main
    {
      get
      {
        if (_main == null)
        {
          var profileManager = new ObjectFileReader<Profile>();
          try
          {
            _main = profileManager.ReadData();
            // Registered only after a successful read, so a fallback profile never gets this
            // subscription from here.
            DataManager.SubscribeWnehDataReady(_main.SyncSaveDataWithConfigs);
          }
          catch (Exception exception)
          {
            Debug.LogException(exception);
            // The stored profile is cleared before a default instance is created, so the
            // unreadable file is not read again on the next launch.
            ClearDataManager.ClearProfile();
            _main = Activator.CreateInstance(typeof(Profile), nonPublic: true) as Profile;
            _main.DeleteProfile = true;
          }
        }
        return _main;
      }
    }

    public ICurentLevel CurrentLevelInfo => _currentLevel;
    public IChapterHelper Chapters => _chapterHelper;
    /// <summary>
    /// True once attempts reach MAX_ATTEMPTS; RestoreAttempt never raises them past that cap.
    /// </summary>
    public bool IsFullAttempt => totalAttempts >= MAX_ATTEMPTS;

    public const int MAX_ATTEMPTS = 5;
    public const string UPGARDES_AVAIBLE_LEVEL = "4";

    public int totalAttempts { get; private set; }
    public int dailyBonusDay { get; private set; }
    public bool AplyGDPR { get; private set; }
    public string notFinishDialog { get; private set; }

    List<KitchenProgress> kitchens = new List<KitchenProgress>();
    BoosterLock boosterLock = new BoosterLock();
    LevelKitchenHelper _currentLevel;
    ProfileChapterHelper _chapterHelper;
    BoostersAmmount boosterAmmount = new BoostersAmmount();
    SkinStateData statesData = new SkinStateData();
    GroupStateData groupsData = new GroupStateData();
    /// <summary>
    /// Filled only by the deserialization constructor, so a newly created profile has null here and
    /// OnDeserialization skips the comparison.
    /// </summary>
    private string loadedCheckSum;

    public override string storagePath => UnityEngine.Application.persistentDataPath + "/profile.dat";

    public bool hasNewUpgrades { get; private set; }
    public string PlayerName { get; private set; }
    public string PetName { get; private set; }
    public bool UpgradesAvaibleByLevel => CurrentLevelInfo.IsPassLockLevel(UPGARDES_AVAIBLE_LEVEL);
    public int PassedLevelsNum { get; private set; }
    
    /// <summary>
    /// Starting values: 5 attempts, the default names and 3 each of SecondChance, MoreVisitors and
    /// MoreTime; DropProfile repeats these same values.
    /// </summary>
    public Profile()
    {
      totalAttempts = MAX_ATTEMPTS;
      _currentLevel = new LevelKitchenHelper();
      _chapterHelper = new ProfileChapterHelper(new ChapterProgressData());
      dailyBonusDay = 0;
      PlayerName = "Master";
      PetName = string.Empty;
      notFinishDialog = string.Empty;
      boosterAmmount.AddAmmount(Booster.SecondChance, 3);
      boosterAmmount.AddAmmount(Booster.MoreVisitors, 3);
      boosterAmmount.AddAmmount(Booster.MoreTime, 3);
    }

    [OnDeserialized]
    private void OnDeserialization(StreamingContext context)
    {
      Core.Analytics.Metrica.MetricaAnalyticsManager.main.loadingAnalyticsSender.SendLoadingStepEvent("check profile");
      // The checksum is recomputed from the fields just loaded; a profile saved without a "hash"
      // entry skips this check.
      if (!string.IsNullOrEmpty(loadedCheckSum) && GetCheckSum() != loadedCheckSum)
      {
        Core.Analytics.Metrica.MetricaAnalyticsManager.main.loadingAnalyticsSender.SendLoadingStepEvent("delete profile");
        DropProfile();
        return;
      }
      Core.Analytics.Metrica.MetricaAnalyticsManager.main.loadingAnalyticsSender.SendLoadingStepEvent("profile ok");
    }

    /// <summary>
    /// Reads every stored entry and ignores unknown keys. The parameterless body does not run here,
    /// so a missing key leaves its field at its initializer value, or at the type default (0
    /// attempts, null names and helpers) when it has none.
    /// </summary>
    public Profile(SerializationInfo info, StreamingContext context)
    {
      SerializationInfoEnumerator enumerator = info.GetEnumerator();
      try
      {
        while (enumerator.MoveNext())
        {
          string name = enumerator.Current.Name;
          switch (name)
          {
            case "hash":
              loadedCheckSum = info.GetString(name);
              break;
            case "burger.v1.01":
              kitchens = (List<KitchenProgress>)info.GetValue(name, typeof(List<KitchenProgress>));
              break;
            case "burger.v1.03":
              // Booster counts are keyed by number, so each key must stay paired with the same
              // Booster here and in GetObjectData.
              boosterAmmount.ChangeState(Booster.JazzBand, info.GetInt32(name));
              break;
            case "burger.v1.04":
              boosterAmmount.ChangeState(Booster.MasterChef, info.GetInt32(name));
              break;
            case "burger.v1.05":
              boosterAmmount.ChangeState(Booster.NeatCooking, info.GetInt32(name));
              break;
            case "burger.v1.07":
              totalAttempts = info.GetInt32(name);
              break;
            case "burger.v1.08":
              boosterAmmount.ChangeState(Booster.MoreVisitors, info.GetInt32(name));
              break;
            case "burger.v1.09":
              boosterAmmount.ChangeState(Booster.MoreTime, info.GetInt32(name));
              break;
            case "burger.v1.10":
              _currentLevel = (LevelKitchenHelper)info.GetValue(name, typeof(LevelKitchenHelper));
              break;
            case "burger.v1.11":
              boosterLock = (BoosterLock)info.GetValue(name, typeof(BoosterLock));
              break;
            case "burger.v1.12":
              dailyBonusDay = info.GetInt32(name);
              break;
            case "burger.v1.13":
              notFinishDialog = info.GetString(name);
              break;
            case "burger.v1.14":
              hasNewUpgrades = info.GetBoolean(name);
              break;
            case "burger.v1.15":
              PlayerName = info.GetString(name);
              break;
            case "burger.v1.16":
              PetName = info.GetString(name);
              break;
            case "burger.v1.17":
              statesData = info.GetValue(name, typeof(SkinStateData)) as SkinStateData;
              break;
            case "burger.v1.18":
              var data = info.GetValue(name, typeof(ChapterProgressData)) as ChapterProgressData;
              // Chapter progress is stored as raw data and wrapped in a new helper; config data
              // reaches it later through SyncChapterProgress.
              _chapterHelper = new ProfileChapterHelper(data);
              break;
            case "burger.v1.19":
              AplyGDPR = info.GetBoolean(name);
              break;
            case "burger.v1.20":
              groupsData = info.GetValue(name, typeof(GroupStateData)) as GroupStateData;
              break;
            case "burger.v1.21":
              boosterAmmount.ChangeState(Booster.SecondChance, info.GetInt32(name));
              break;
            case "burger.v1.22":
              PassedLevelsNum = info.GetInt32(name);
              break;
          }
        }
      }
      catch (InvalidCastException ex)
      {
        // Only cast errors are handled here, by resetting to defaults; any other exception leaves
        // the constructor.
        Debug.LogError("Incorrect profile: " + ex.Message);
        DropProfile();
      }
    }

    /// <summary>
    /// Levels are loaded before chapters; DropProfile calls this too, so that its new helpers get
    /// the config data again.
    /// </summary>
    private void SyncSaveDataWithConfigs(IDataStorage data)
    {
      SyncLevelIdNumbers(data);
      SyncChapterProgress(data);
    }

    private void SyncChapterProgress(IDataStorage data)
    {
      _chapterHelper.InitDataManager(data);
    }

    private void SyncLevelIdNumbers(IDataStorage data)
    {
      _currentLevel.LoadLevelsData(data.All<DLevelData>());
    }

    public void SetDialogId(string id)
    {
      notFinishDialog = id ?? string.Empty;
      SetDirty();
    }

    public bool IsBoosterLock(Booster boosterType)
    {
      return boosterLock.BoosterIsLock(boosterType);
    }

    /// <summary>
    /// Boosters with no case here keep their lock flag unchanged but still receive the amount.
    /// </summary>
    void UnlockBooster(Booster boosterType, int amount)
    {
      switch (boosterType)
      {
        case Booster.NeatCooking:
          boosterLock.neatCookingLock = false;
          break;
        case Booster.JazzBand:
          boosterLock.jazzBandLock = false;
          break;
        case Booster.MasterChef:
          boosterLock.masterCheafLock = false;
          break;
        case Booster.MoreTime:
          boosterLock.moreTimeLock = false;
          break;
        case Booster.MoreVisitors:
          boosterLock.moreVisitorsLock = false;
          break;
      }
      SetDirty();
      AddBooster(boosterType, amount);
    }

    void CheckBoostersToUnlock()
    {
      // Runs after the level advances, so every configured booster whose level is now passed and
      // that is still locked gets unlocked once, with its pack amount and an analytics event.
      foreach (var booster in DataManager.Data.All<DBoostersInfo>())
      {
        if ((CurrentLevelInfo.IsPassLockLevel(booster.Level)) && IsBoosterLock(booster.Type))
        {
          UnlockBooster(booster.Type, booster.PackAmount);
          Core.Analytics.Metrica.MetricaAnalyticsManager.main.SendBoosterGetEvent(booster.Type, booster.PackAmount, Core.Analytics.Metrica.BoosterGet.level);
        }
      }
    }

    public void AddBooster(Booster boosterType, int amount)
    {
      boosterAmmount.AddAmmount(boosterType, amount);
      SetDirty();
    }

    public int GetTotalBoostersOf(Booster boosterType)
    {
      return boosterAmmount.Check(boosterType);
    }

    public void RestoreAttempt(int count)
    {
      // Caps the gain at the missing attempts: with 3 attempts and count 4, count becomes 2 and
      // the total is 5; a negative count becomes 0.
      count = Mathf.Clamp(count, 0, MAX_ATTEMPTS - totalAttempts);
      totalAttempts += count;
      SetDirty();
      Notify("USER_ATTEMPTS_AMOUNT_CHANGED");
    }

    public void RemoveAttempt()
    {
      // Never goes below 0.
      totalAttempts = Mathf.Max(0, totalAttempts - 1);
      SetDirty();
      Notify("USER_ATTEMPTS_AMOUNT_CHANGED");
    }

    public int GetUpgradeLevel(string upgradeName, string selectedKitchenName)
    {
      // Exact, case-sensitive match; a kitchen with no saved progress reads as level 0.
      KitchenProgress item = kitchens.Find((KitchenProgress k) => k.kitchenName == selectedKitchenName);
      if (item == null)
      {
        return 0;
      }
      return item.GetUpgradeLevel(upgradeName);
    }

    public bool IsNewUpgrade(string upgradeName, string selectedKitchenName)
    {
      KitchenProgress item = kitchens.Find((KitchenProgress k) => k.kitchenName == selectedKitchenName);
      if (item != null)
      {
        return item.IsNewUpgrade(upgradeName);
      }
      return false;
    }

    public bool HasNewUpgradesForKicthen(string selectedKitchenName)
    {
      KitchenProgress item = kitchens.Find((KitchenProgress k) => k.kitchenName == selectedKitchenName);
      if (item != null)
      {
        return item.HasNew();
      }
      return false;
    }

    public void SetUpgradeLevel(string upgradeName, int level, string selectedKitchenName, bool isNew)
    {
      // Unlike the read methods, this matches kitchen names ignoring case, and it creates progress
      // for a kitchen that has none yet.
      var kit = kitchens.Find((KitchenProgress k) => k.kitchenName.Equals(selectedKitchenName, StringComparison.OrdinalIgnoreCase));
      if (kit == null)
      {
        kit = new KitchenProgress(selectedKitchenName);
        kitchens.Add(kit);
      }
      kit.SetUpgradeLevel(upgradeName, level);
      kit.SetUpgradeAsNew(upgradeName, isNew);
      // A new upgrade also raises the profile-wide hasNewUpgrades flag, which only
      // SetNoNewUpgrades clears.
      if (isNew)
        SetHasNewUpgrades();
      SetDirty();
    }

    public void SetHasNewUpgrades()
    {
      hasNewUpgrades = true;
      SetDirty();
    }

    public void SetNoNewUpgrades()
    {
      hasNewUpgrades = false;
      SetDirty();
    }

    public bool IsUnlock(string uniqueId)
    {
      KitchenProgress kitchenProgress = kitchens.FirstOrDefault((KitchenProgress o) => o.kitchenName == uniqueId);
      return kitchenProgress != null && kitchenProgress.IsUnlock;
    }

    public string GetLastUnlockKitchen()
    {
      // Returns the last unlocked kitchen in list order; Last throws InvalidOperationException
      // when no kitchen is unlocked.
      return kitchens.Last((KitchenProgress o) => o.IsUnlock).kitchenName;
    }

    public void UnlockKitchen(string uniqueId)
    {
      // Does nothing for a kitchen that is already unlocked, so its initial upgrades are opened at
      // most once per unlock.
      if (!IsUnlock(uniqueId))
      {
        KitchenProgress kitchenProgress = kitchens.FirstOrDefault((KitchenProgress o) => o.kitchenName == uniqueId);
        if (kitchenProgress == null)
        {
          kitchens.Add(new KitchenProgress(uniqueId));
        }
        else
        {
          kitchenProgress.IsUnlock = true;
        }
        GameState.main.upgradesController.OpenInitialUpgrades(uniqueId);
        SetDirty();
      }
    }

    public string UnlockNextLevel()
    {
      // The level advances first so that CheckBoostersToUnlock sees the level just passed; the new
      // current level id is returned.
      _currentLevel.SetNextLevel();
      CheckBoostersToUnlock();
      PassedLevelsNum++;
      SetDirty();
      return _currentLevel.CurrentLevelId;
    }

    public void TakeDailyBonus()
    {
      dailyBonusDay++;
      // Wraps around after the last configured day: with 7 bonus entries, day 6 becomes 7 and then
      // resets to 0.
      if (dailyBonusDay == DataManager.Data.Count<DailyBonus.DDailyBonus>())
      {
        dailyBonusDay = 0;
      }
      SetDirty();
    }

    public void ResetDailyBonus()
    {
      dailyBonusDay = 0;
      // This reset also zeroes the passed-level counter.
      PassedLevelsNum = 0;
      SetDirty();
    }

    public int GetObjectState(string gameObjectName)
    {
      return statesData.GetState(gameObjectName);
    }

    public string GetObjectStateName(string gameObjectName)
    {
      return statesData.GetStateName(gameObjectName);
    }

    public void SetObjectState(string gameObjectName, int state, string skinName)
    {
      statesData.SetObjectState(gameObjectName, skinName, state);
      SetDirty();
    }

    public bool HasStateName(string gameObjectName)
    {
      return statesData.HasSavedState(gameObjectName);
    }

    public void SetGroupState(string groupName, bool isActive)
    {
      groupsData.SetState(groupName, isActive);
      SetDirty();
    }

    public bool GetGroupState(string groupName)
    {
      return groupsData.GetState(groupName);
    }

    public bool HasGroupState(string groupName)
    {
      return groupsData.HasState(groupName);
    }

    public void ResetObjectState(string gameObjectName)
    {
      // Unlike the other state setters, this one does not call SetDirty.
      statesData.DeleteState(gameObjectName);
    }

    /// <summary>
    /// Keys must match the switch in the deserialization constructor. The hash is computed from the
    /// current values at save time, and loading recomputes it from the fields read back.
    /// </summary>
    public override void GetObjectData(SerializationInfo info, StreamingContext context)
    {
      info.AddValue("hash", GetCheckSum());
      info.AddValue("burger.v1.01", kitchens);
      info.AddValue("burger.v1.03", GetTotalBoostersOf(Booster.JazzBand));
      info.AddValue("burger.v1.04", GetTotalBoostersOf(Booster.MasterChef));
      info.AddValue("burger.v1.05", GetTotalBoostersOf(Booster.NeatCooking));
      info.AddValue("burger.v1.07", totalAttempts);
      info.AddValue("burger.v1.08", GetTotalBoostersOf(Booster.MoreVisitors));
      info.AddValue("burger.v1.09", GetTotalBoostersOf(Booster.MoreTime));
      info.AddValue("burger.v1.10", _currentLevel);
      info.AddValue("burger.v1.11", boosterLock);
      info.AddValue("burger.v1.12", dailyBonusDay);
      info.AddValue("burger.v1.13", notFinishDialog);
      info.AddValue("burger.v1.14", hasNewUpgrades);
      info.AddValue("burger.v1.15", PlayerName);
      info.AddValue("burger.v1.16", PetName);
      info.AddValue("burger.v1.17", statesData);
      info.AddValue("burger.v1.18", _chapterHelper.progressData);
      info.AddValue("burger.v1.19", AplyGDPR);
      info.AddValue("burger.v1.20", groupsData);
      info.AddValue("burger.v1.21", GetTotalBoostersOf(Booster.SecondChance));
      info.AddValue("burger.v1.22", PassedLevelsNum);
    }

    /// <summary>
    /// Joins fixed separators with attempts, booster counts, kitchen and lock security strings,
    /// level id, bonus day, dialog, upgrade flag, names and skin data, then returns the MD5 of the
    /// result. Chapter progress, GDPR, group states and the passed-level count are not included, so
    /// changes to them never fail the check.
    /// </summary>
    private string GetCheckSum()
    {
      string text = "84052011:";
      text += "7hfj5gd(jd";
      foreach (KitchenProgress kitchen in kitchens)
      {
        text += kitchen.GetSecurityString();
      }

      text = text + "lfkh7hhjm8" + GetTotalBoostersOf(Booster.JazzBand);
      text = text + "6hfhd77kks" + GetTotalBoostersOf(Booster.MasterChef);
      text = text + "1jhnl8jkld" + GetTotalBoostersOf(Booster.NeatCooking);
      text = text + "atenodk77d" + totalAttempts;
      text = text + "jkf8hnksHy" + GetTotalBoostersOf(Booster.MoreVisitors);
      text = text + "18&hfj6FD4" + GetTotalBoostersOf(Booster.MoreTime);
      text = text + "0dk(JDkfji" + _currentLevel.CurrentLevelId;
      text = text + "djJI&dh%bn" + boosterLock.GetSecurityString();
      text = text + "90jjhfNGd&" + dailyBonusDay;
      text = text + "FSI39_2f8;" + notFinishDialog;
      text = text + "(ISI00KKdj" + hasNewUpgrades;
      text = text + "i8f8hncsHv" + PlayerName;
      text = text + "c0b12nccgl" + PetName;
      text = text + "lj9sn9hhjs" + GetTotalBoostersOf(Booster.SecondChance);
      text = text + "kosgs983hd" + statesData;
      return Md5Sum.Get(text);
    }

    public void SetPlayerName(string name)
    {
      // Null or empty names are ignored, so the previous name stays; templates are rebuilt because
      // text may depend on the name.
      if (string.IsNullOrEmpty(name))
        return;
      PlayerName = name;
      TextTemplates.ReInitTemplates();
      SetDirty();
    }

    public void SetPetName(string name)
    {
      if(string.IsNullOrEmpty(name))
        return;
      PetName = name;
      TextTemplates.ReInitTemplates();
      SetDirty();
    }

    public void UserApplyGDPR()
    {
      AplyGDPR = true;
      SetDirty();
    }

    public void DropProfile()
    {
      UnityEngine.Debug.Log("DROP_PROFILE");
      // Also used on a bad load. It rebuilds helpers and counters, leaves upgrade, skin, group and
      // GDPR fields untouched, and resets the tutorial, resources, timers, analytics and task
      // singletons.
      _currentLevel = new LevelKitchenHelper();
      _chapterHelper = new ProfileChapterHelper(new ChapterProgressData());
      totalAttempts = MAX_ATTEMPTS;
      kitchens.Clear();
      boosterAmmount = new BoostersAmmount();
      boosterLock = new BoosterLock();
      dailyBonusDay = 0;
      PassedLevelsNum = 0;
      // Runs after kitchens.Clear, so UnlockKitchen re-adds this kitchen and reopens its initial
      // upgrades.
      UnlockKitchen("Pancakes");
      notFinishDialog = string.Empty;
      PlayerName = "Master";
      PetName = string.Empty;
      boosterAmmount.AddAmmount(Booster.SecondChance, 3);
      boosterAmmount.AddAmmount(Booster.MoreVisitors, 3);
      boosterAmmount.AddAmmount(Booster.MoreTime, 3);
      SetDirty();
      TutorialData.main.Reset();
      UserResources.main.Reset();
      InGameTimers.main.DropTimers();
      AnalyticsData.main.Reset();
      GameState.main.TasksController.Reset();
      SyncSaveDataWithConfigs(DataManager.Data);
    }

    public void CompleteTaskDone()
    {
      _chapterHelper.TaskDone();
      SetDirty();
    }

    public void SetChapterReward(string activeChapterUniqueId, int chapterRewardIndex)
    {
      _chapterHelper.SetReward(activeChapterUniqueId, chapterRewardIndex);
      SetDirty();
    }
  }
}
