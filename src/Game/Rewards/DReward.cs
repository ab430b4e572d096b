/*
 * JSON shape for one reward: its kind, a subtype string that RewardsFabric parses as a currency or
 * booster name, and an amount, each read through its JsonProperty name.
 */
using System;
using Core.Data;
using Newtonsoft.Json;

namespace Game.Rewards
{
    [Serializable]
    public class DReward
    {
        [JsonProperty(propertyName: "type")]
        public RewardType type
        {
            get; private set;
        }

        [JsonProperty(propertyName: "subType")]
        public string subType
        {
            get; private set;
        }

        [JsonProperty(propertyName: "amount")]
        public int amount
        {
            get; private set;
        }
    }
}
