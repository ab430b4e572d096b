/*
 * Holds attempt-restore settings read from JSON, under the names in the JsonProperty attributes:
 * the restore price and the restore and video cooldowns, with a fixed UniqueID.
 */
using Core.Data;
using GameKit.Data;
using Newtonsoft.Json;

namespace Game.Attempts
{

    [JsonConfig(true)]
    public class DAttemptRestore : IDataObject
    {
        [JsonProperty("PriceRestore")]
        public int Price;
        
        [JsonProperty("RestoreCooldown")]
        public int RestoreCooldown;

        [JsonProperty("VideoCooldown")]
        public int VideoCooldown;

        public string UniqueID => "DAttemptRestore";

        public override string ToString()
        {
            return $"Price = {Price}\nRestore -> {RestoreCooldown} Video -> {VideoCooldown}";
        }

    }

}
