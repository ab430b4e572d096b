using Game.Data.Levels;
using Newtonsoft.Json;

namespace Core.Data.Levels
{
    /// <summary>
    /// A level row of the "DLevels" table, looked up by the level id. The rows' file order, grouped
    /// by KitchenID, is the order the levels are played in.
    /// </summary>
    [System.Serializable]
    [JsonConfig("DLevels", false)]
    public class DLevelData : IDLevel
    {
        [JsonProperty("Level")]
        private string _level;

        /// <summary>
        /// The level id, the same key as in the queue and weights tables.
        /// </summary>
        public string UniqueID { get { return _level; } }

        [JsonProperty("Conditions")]
        public ConditionLevel Conditions { get; private set; }

        [JsonProperty("LevelGoal")]
        public LevelParam<LevelGoalType> LevelGoal { get; private set; }

        [JsonProperty("LevelCounter")]
        public LevelParam<CounterType> LevelCounter { get; private set; }

        [JsonProperty("Complexity")]
        public LevelComplexity Complexity { get; private set; }

        [JsonProperty("ProductsCount")]
        public int ProductsCount { get; private set; }

        [JsonProperty("KitchenID")]
        public string KitchenID { get; private set; }

        /// <summary>
        /// 0 means the low-skill config is never used.
        /// </summary>
        [JsonProperty("FailsToUseAnotherConfig")]
        public int FailsToUseAnotherConfig { get; private set; }
    }

    /// <summary>
    /// Same layout read from its own table, used once the player has failed the level
    /// FailsToUseAnotherConfig times.
    /// </summary>
    [JsonConfig("LowSkillDLevels", false)]
    public class LowSkillDLevelData : DLevelData
    {
    }
}
