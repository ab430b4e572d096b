/*
 * Per-kitchen settings record deserialized with Newtonsoft.Json. The private Kitchen value serves
 * as UniqueID, and UnlockQuest fills Unlock_Quest through its private setter. The integer fields
 * give gold conversion rates next to the combo settings.
 */
using Core.Data;
using GameKit.Data;
using Newtonsoft.Json;
using UnityEngine;

namespace Game.Kitchen.Data {
    [System.Serializable]
    [JsonConfig("DKitchen", false)]
    public class DKitchenJson : IDataObject {
        public string UniqueID => _kitchen;
        
        [JsonProperty("Kitchen")]
        string _kitchen;

        [JsonProperty("UnlockQuest")]
        public string Unlock_Quest { get; private set; }
        
        [Tooltip("How much gold user gor for one like at level with like goal")]
        public int GoldPerLike;
        
        [Tooltip("How much gold user got for one gem")]
        public int GemConvertation;

        [Tooltip("How much gold user gor for one like at level with product goal")]
        public int GoldPerProduct;

        public Levels.ComboSettings Combo;
    }
}
