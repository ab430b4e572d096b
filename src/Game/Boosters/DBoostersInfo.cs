/*
 * One booster row loaded from the "DBoostersInfo" JSON config, holding pack size, prices and the
 * effect parameter that BaseBooster reads. Its ID is the enum name, which is the same key
 * CreateBooster looks up.
 */
using Core.Data;
using GameKit.Data;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using Newtonsoft.Json.Linq;

namespace Game.Boosters
{
    [System.Serializable]
    [JsonConfig("DBoostersInfo", false)]
    public class DBoostersInfo : IDataObject
    {
        /// <summary>
        /// [JsonProperty] lets Json.NET write through the private setter.
        /// </summary>
        [JsonProperty("BoosterType")]
        public Booster Type { get; private set; }

        [JsonProperty("Level")]
        public string Level;

        [JsonProperty("Amount")]
        public int PackAmount;

        [JsonProperty("Param")]
        public float ParamBooster;

        [JsonProperty("Price")]
        public int PackPrice;

        [JsonProperty("SinglePrice")]
        public int SinglePrice;

        [JsonIgnore]
        public string UniqueID
        {
            get { return Type.ToString(); }
        }
    }
}
