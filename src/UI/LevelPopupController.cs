/*
 * Base behaviour for the level popup, built around the current level's data. The constructor loads
 * that level by id. If the failure count stored in PlayerPrefs has reached the level's threshold,
 * it switches to the low-skill variant of the same id. The popup properties read straight from
 * whichever data was chosen. Subclasses decide how boosters are selected and recommended.
 * Rejecting resets the booster state in GameState.
 */
using Core;
using Core.Analytics.Metrica.Data;
using Core.Data;
using Core.Data.Levels;
using Game;
using Game.Boosters;
using Game.Data.Levels;
using I2.Loc;
using UnityEngine;

namespace UI
{
    public abstract class LevelPopupController : ILevelPopupBehavior
    {
        protected IDLevel currentLevel;

        public LevelPopupController()
        {
            currentLevel = DataManager.Data.ById<DLevelData>(Game.Profiles.Profile.main.CurrentLevelInfo.CurrentLevelId);

            int levelFails = PlayerPrefs.GetInt("levelFails" + Game.Profiles.Profile.main.CurrentLevelInfo.CurrentLevelId, 0);
            // A threshold of 0 turns the switch off. With a threshold of 3, the stored key
            // "levelFails" plus the id must reach 3 before the low-skill data is used.
            if (currentLevel.FailsToUseAnotherConfig != 0 &&
                levelFails >= currentLevel.FailsToUseAnotherConfig)
            {
                currentLevel = DataManager.Data.ById<LowSkillDLevelData>(
                    Game.Profiles.Profile.main.CurrentLevelInfo.CurrentLevelId);
            }
        }

        #region Level parameters
        /// <summary>
        /// The translated "UI/LEVEL" string is used as a format pattern, and the level's UniqueID
        /// fills placeholder {0}.
        /// </summary>
        public string levelName => string.Format(LocalizationManager.GetTranslation("UI/LEVEL"),
            currentLevel.UniqueID);

        public LevelGoalType goalType => currentLevel.LevelGoal.Type;

        public ConditionLevel conditionType => currentLevel.Conditions;

        public bool isTimeIconEnabled => currentLevel.LevelCounter.Type == CounterType.Timer;

        public int goalMaxValue => currentLevel.LevelGoal.Parameter;
        #endregion


        public abstract void BoosterSelected(Booster b);
        public abstract bool IsBoosterRecommended(Booster b);

        public virtual void OnReject()
        {
            GameState.main.ResetBoosterState();
        }

        public MetricaLevelData GetMetricaLevelData()
        {
            return new MetricaLevelData(currentLevel, GameState.main.GetCurrentKitchenSetting());
        }

    }
}
