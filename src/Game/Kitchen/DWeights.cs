using System.Collections.Generic;
using Core.Data;
using GameKit.Data;
using Newtonsoft.Json;

namespace Game.Kitchen
{
    /// <summary>
    /// Order weights of a level, row of the "DWeights" table looked up by the level id: the weight
    /// of each product in the generated orders. Either list may be missing.
    /// </summary>
    [System.Serializable]
    [JsonConfig("DWeights", false)]
    public class DWeights : IDataObject
    {
        [JsonProperty("Level")]
        private string _level;

        public string UniqueID { get { return _level; } }

        [JsonProperty("Products")]
        public List<string> Products { get; private set; }

        /// <summary>
        /// Weights[i] belongs to Products[i].
        /// </summary>
        [JsonProperty("Weights")]
        public List<float> Weights { get; private set; }
    }

    /// <summary>
    /// Same layout read from its own table, used with the low-skill level config.
    /// </summary>
    [JsonConfig("LowSkillDWeights", false)]
    public class LowSkillDWeights : DWeights
    {
    }
}
