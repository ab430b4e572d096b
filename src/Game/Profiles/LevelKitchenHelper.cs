/*
 * Tracks the player's current kitchen and level across an ordered sequence of kitchens built from
 * level data. LoadLevelsData must run first: it groups levels by KitchenID into a kitchen list and
 * per-kitchen lists of level ids. It then turns the saved KitchenId and CurrentLevelId into
 * indexes, falling back to the first entry when an id is unknown. SetNextLevel advances the
 * indexes and copies them back into the two serialized ids, and a PlayerPrefs key marks that the
 * last level of the last kitchen was reached.
 */
using Core.Data.Levels;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using UnityEngine;

namespace Game.Profiles
{
    [Serializable]
    [DataContract]
    public class LevelKitchenHelper : ICurentLevel
    {
        private const string KEY_FINISH = "END_GAME";

        [DataMember(Name = "burger_l")]
        public string KitchenId { get; set; }
        [DataMember(Name = "burger_k")]
        public string CurrentLevelId { get; set; }

        /// <summary>
        /// These indexes and lookup tables are rebuilt from level data rather than saved; only the
        /// two ids persist.
        /// </summary>
        [NonSerialized]
        [IgnoreDataMember]
        private int _currentKicthenIndex;
        [NonSerialized]
        [IgnoreDataMember]
        private int _currentLevelIndex;
        [NonSerialized]
        [IgnoreDataMember]
        private List<string> _kitchensId;
        [NonSerialized]
        [IgnoreDataMember]
        private Dictionary<string, List<string>> _kitchenLevelMapper;
        public bool IsAllLevelCompleted { get { return PlayerPrefs.HasKey(KEY_FINISH); } }

        public LevelKitchenHelper()
        {
            KitchenId = "Pancakes";
            CurrentLevelId = "1";
        }
        public void SetNextLevel()
        {
            CalcIdexes();
            SetId();
        }

        /// <summary>
        /// Passed means empty, "none", the current level, a level at or before the current index in
        /// this kitchen, or any level of an earlier kitchen; with current index 2, this kitchen's
        /// level at index 3 is not passed.
        /// </summary>
        public bool IsPassLockLevel(string lockLevel)
        {
            if (string.IsNullOrEmpty(lockLevel) || lockLevel == "none" || lockLevel == CurrentLevelId)
            {
                return true;
            }

            int index = _kitchenLevelMapper[KitchenId].FindIndex(o => o == lockLevel);
            if (index > -1)
            {
                return index <= _currentLevelIndex;
            }

            //previous kitchens
            for (int i = 0; i < _currentKicthenIndex; i++)
            {
                if (_kitchenLevelMapper[_kitchensId[i]].FindIndex(o => o == lockLevel) > -1)
                {
                    return true;
                }
            }
            return false;
        }

        public string GetPreviousKitchen()
        {
            if (_currentKicthenIndex == 0)
            {
                return _kitchensId[_currentKicthenIndex];
            }

            return _kitchensId[_currentKicthenIndex - 1];
        }

        public void LoadLevelsData(IEnumerable<DLevelData> allLevels)
        {
            InitIds(allLevels);
            SycnId();
        }

        private void SycnId()
        {
            FindKitchenID(KitchenId);
            FindLevelId(CurrentLevelId);
            CheckIfHasMoreLevels();
        }


        private void CheckIfHasMoreLevels()
        {
            if (!IsAllLevelCompleted)
            {
                return;
            }
            // If levels remain after the current index in this kitchen, the game no longer counts
            // as finished, so the key is removed.
            if (_kitchenLevelMapper[KitchenId].Count - 1 > _currentLevelIndex)
            {
                PlayerPrefs.DeleteKey(KEY_FINISH);
                PlayerPrefs.Save();
            }
        }

        private void FindLevelId(string id)
        {
            List<string> list = _kitchenLevelMapper[KitchenId];

            if (string.IsNullOrEmpty(id) || !list.Contains(id))
            {
                _currentLevelIndex = 0;
                CurrentLevelId = list[0];
                return;
            }

            _currentLevelIndex = list.FindIndex(o => o == id);
        }

        private void FindKitchenID(string id)
        {
            if (string.IsNullOrEmpty(id) || !_kitchensId.Contains(id))
            {
                _currentKicthenIndex = 0;
                KitchenId = _kitchensId[0];

                return;
            }

            _currentKicthenIndex = _kitchensId.FindIndex(o => o == id);
        }

        private void InitIds(IEnumerable<DLevelData> allLevels)
        {
            _kitchensId = new List<string>();
            _kitchenLevelMapper = new Dictionary<string, List<string>>();
            // GroupBy yields groups in order of first appearance, so kitchen order and level order
            // follow the order of allLevels.
            foreach (var kitchens in allLevels.GroupBy(o => o.KitchenID))
            {
                _kitchensId.Add(kitchens.Key);
                _kitchenLevelMapper.Add(kitchens.Key, kitchens.Select(e => e.UniqueID).ToList());
            }
        }

        private void SetId()
        {
            KitchenId = _kitchensId[_currentKicthenIndex];
            CurrentLevelId = _kitchenLevelMapper[KitchenId][_currentLevelIndex];
        }

        private void CalcIdexes()
        {
            List<string> levelDataList = _kitchenLevelMapper[_kitchensId[_currentKicthenIndex]];
          
            // At the last level of the last kitchen only the finish key is set and the indexes
            // stay put, so SetId keeps the same ids; otherwise the last level of a kitchen moves
            // on to index 0 of the next kitchen.
            if (_currentLevelIndex == levelDataList.Count - 1)
            {
                if (_currentKicthenIndex == _kitchensId.Count - 1)
                {
                    PlayerPrefs.SetString(KEY_FINISH, "Check");
                    PlayerPrefs.Save();
                    return;
                }
                _currentKicthenIndex += 1;
                _currentLevelIndex = 0;
                return;
            }
            _currentLevelIndex += 1;
        }
    }
}
