/*
 * Describes one customization loaded from JSON: an id, the sprite or [Group] name shown before any
 * step, and the ordered steps it moves through.
 */
using System;
using Core.Data;
using GameKit.Data;
using Newtonsoft.Json;

namespace Game.CityScene.Customization
{
    [JsonConfig("DCustomization", false)]
    [Serializable]
    public class DCustomization : IDataObject
    {
        /// <summary>
        /// Split on underscores: the first part is the segment and the second part is the object or
        /// group name.
        /// </summary>
        [JsonProperty("Custom_id")]
        private string _id;
        
        [JsonIgnore]
        public string UniqueID
        {
            get { return _id; }
            set { _id = value; }
        }
        
        [JsonProperty("DefaultState")]
        public string SpriteForDefaultState;
        
        [JsonProperty("state")]
        public CustomizationState[] States;
    }

    [Serializable]
    public class CustomizationState
    {
        [JsonProperty("time")]
        public float TimeToState;
        
        [JsonProperty("inEffect")]
        public EffectForState EffectToState;
        
        [JsonProperty("sprite")]
        public string SpriteForState;
    }
}
