/*
 * Provides bit helpers for the ConditionLevel flag enum, plus the JSON-mapped settings for a
 * level's visitor queue: wave timings and visitor count, fixed orders, entrances, places, wait
 * time and speed. DLevelQueue records are looked up by UniqueID, which is the level number from
 * the JSON. LowSkillDLevelQueue has the same shape but is read from a separate config key.
 */
using System.Collections.Generic;
using GameKit.Data;
using Core.Data;
using Core.Data.Levels;
using Game.Kitchen.Visitors.Spawning; 
using Game.Kitchen;
using Newtonsoft.Json;

namespace Game.Data.Levels
{
    public static class DlevelExtensions
    {
        public static ConditionLevel SetFlag(this ConditionLevel a, ConditionLevel b)
        {
            return a | b;
        }

        public static ConditionLevel UnsetFlag(this ConditionLevel a, ConditionLevel b)
        {
            return a & ~b;
        }

        public static bool HasFlag(this ConditionLevel a, ConditionLevel b)
        {
            // True only when every bit of b is also set in a, so a None (zero) argument always
            // passes.
            return (a & b) == b;
        }

        public static ConditionLevel ToogleFlag(this ConditionLevel a, ConditionLevel b)
        {
            // XOR flips each bit of b: set bits become clear and clear bits become set.
            return a ^ b;
        }
    }

    [System.Serializable]
    public struct WaveSettings : IVisitorsQueueSettings
    {
        [JsonProperty("FirstArrivalCooldown")]
        public float FirstVisitorCooldown { get; set; }
        [JsonProperty("ArrivalCooldown")]
        public float BetweenVisitorsCooldown { get; set; }
        [JsonProperty("SpawnCooldown")]
        public float SpawnVisitorCooldown { get; set; }
        [JsonProperty("VisitorsCount")]
        public int TotalVisitors { get; set; }
        /// <summary>
        /// Copies all four properties one by one, so a new property must be added here too or
        /// copies will leave it at its default.
        /// </summary>
        public WaveSettings(WaveSettings old)
        {
            BetweenVisitorsCooldown = old.BetweenVisitorsCooldown;
            SpawnVisitorCooldown = old.SpawnVisitorCooldown;
            TotalVisitors = old.TotalVisitors;
            FirstVisitorCooldown = old.FirstVisitorCooldown;
        }
    }

    [System.Serializable]
    [JsonConfig("DQueueSettings", isOptional:false)]
    public class DLevelQueue : IDataObject
    {
        [JsonProperty("Orders")]
        public string[] FixedOrders { get; private set; }

        [JsonProperty("Wave")]
        public WaveSettings WaveSettings;

        [JsonProperty("VisitorsPositions")]
        public List<KitchenEntrance> VisitorEnterance;

        [JsonProperty("Places")]
        public int[] Places;

        [JsonProperty("VisitorWaitTime")]
        public int WateOrderTime { get; private set; }
        [JsonProperty("Speed")]
        public float VisitorSpeed { get; private set; }

        /// <summary>
        /// Private, but still filled from the "Level" JSON key through the attribute.
        /// </summary>
        [JsonProperty("Level")]
        private int _levelNumber;
        /// <summary>
        /// Returns the level number as a decimal string, for example 12 becomes "12", so it matches
        /// the level.UniqueID used in ById lookups.
        /// </summary>
        public string UniqueID { get{  return _levelNumber.ToString(); }  }
    }

    /// <summary>
    /// Adds no members, so only the config key differs and low-skill data must keep the same JSON
    /// layout.
    /// </summary>
    [JsonConfig("LowSkillDQueueSettings", isOptional: false)]
    public class LowSkillDLevelQueue : DLevelQueue
    {
    }
}
