/*
 * Collects one level's analytics and owns its combo, dish, continue-booster and booster
 * sub-records. The constructor fixes descriptive strings from the level (goal type with condition
 * flags, goal parameter, "lvl" id) and from the kitchen's current upgrade levels in Profile. The
 * public counters are updated by the game while the level runs, and Reset clears only time and
 * touch count.
 */
using System;
using System.Text;
using Core.Data.Levels;
using Game.Data.Levels;
using Game.Kitchen;
using Game.Kitchen.Upgrades;
using Game.Profiles;
using UnityEngine;

namespace Core.Analytics.Metrica.Data
{
    public class MetricaLevelData
    {
        public MetricaComboData comboData { get; private set; }
        public MetricaDishesData dishesData { get; private set; }
        public MetricaContinueBoosterData continueBoosterData { get; private set; }
        public MetricaBoostersData boostersData { get; private set; }

        public float averageWaitingTime { get; private set; }
        public int visitorsAmount { get; private set; }
        public int goalParameter { get; private set; }
        public string goalConditionString { get; private set; }
        public string levelString { get; private set; }
        public string upgradesString { get; private set; }

        public int currentGoalParameter;
        public int usefulTouchesCount;
        public int coinsEarned;
        public int tips;
        public int coinsFromVideo;
        public string reasonOfFail;
        public float time;
        /// <summary>
        /// Whole seconds of the level, rounded down: 59.9 gives 59.
        /// </summary>
        public int timeOfLevel => Mathf.FloorToInt(time);

        public MetricaLevelData(IDLevel level, KitchenSettings kitchenSettings)
        {
            comboData = new MetricaComboData();
            dishesData = new MetricaDishesData(level.ProductsCount);
            continueBoosterData = new MetricaContinueBoosterData();
            boostersData = new MetricaBoostersData();

            LevelParam<LevelGoalType> goal = level.LevelGoal;
            goalConditionString = goal.Type.ToString();
            
            // Each flag other than None that is set in level.Conditions is appended after the goal
            // type as " ," plus the flag's name.
            foreach (ConditionLevel condition in Enum.GetValues(typeof(ConditionLevel)))
            {
                if (condition != ConditionLevel.None && level.Conditions.HasFlag(condition))
                {
                    goalConditionString += " ," + condition;
                }
            }
            
            SetUpgradesString(kitchenSettings);
            
            goalParameter = level.LevelGoal.Parameter;
            levelString = $"lvl{level.UniqueID}";
        }

        public void Reset()
        {
            time = 0;
            usefulTouchesCount = 0;
        }

        /// <summary>
        /// Null kitchen settings leave upgradesString null. Upgrades at level 0 are skipped, a
        /// level equal to totalLevels prints "MAX", and each name is cut at its last underscore, so
        /// "Stove_1" at level 2 becomes "Stove_2".
        /// </summary>
        private void SetUpgradesString(KitchenSettings kitchenSettings)
        {
            if (kitchenSettings == null)
            {
                return;
            }

            var stringBuilder = new StringBuilder();

            foreach (var upgrade in kitchenSettings.upgradesPack.upgrades)
            {
                int level = Profile.main.GetUpgradeLevel(upgrade.uniqueId, kitchenSettings.uniqueID);
                if (level != 0)
                {
                    string levelString = level == upgrade.totalLevels ? "MAX" : level.ToString();
                    int indexOfLevel = upgrade.name.LastIndexOf("_");
                    string upgradeName = upgrade.name.Remove(indexOfLevel);
                    stringBuilder.Append($"{upgradeName}_{levelString}");
                    stringBuilder.Append(", ");
                }
            }

            // Drops the trailing ", " after the last entry; with no owned upgrades the builder is
            // empty and the result is "".
            if (stringBuilder.Length >= 2)
            {
                stringBuilder.Remove(stringBuilder.Length - 2, 2);
            }
            upgradesString = stringBuilder.ToString();
        }

        /// <summary>
        /// Averages each new time with the previous result rather than keeping a true mean, so
        /// later visitors weigh more: 10, 20, 30 give 10, 15, 22.5. A stored value of 0.001 or less
        /// counts as no data and is replaced.
        /// </summary>
        public void AddVisitorWaitingTime(float waitingTime)
        {
            if (averageWaitingTime > 0.001f)
            {
                averageWaitingTime = (averageWaitingTime + waitingTime) / 2;
            }
            else
            {
                averageWaitingTime = waitingTime;
            }

            visitorsAmount++;
        }

        /// <summary>
        /// Yields the three fixed booster entries followed by the continue booster's "type_uses"
        /// entry.
        /// </summary>
        public string GetAllBoostersStringWithAmount()
        {
            return boostersData.GetUsedBoostersStringWithAmount() + ","
                                                                  + continueBoosterData.GetUsedBoostersStringWithAmount();
        }
    }
}
