/*
 * Booster descriptions edited in the inspector. Each entry's Booster type gives its UniqueID, and
 * BoostersSettings stores the entries as a MultiplyDataBox keyed by that string.
 */
using UnityEngine;
using GameKit.Data;
using Game.Boosters;

namespace Scripts.Game
{
    //параметры бустеров    
    [System.Serializable]
    public class BoosterParameters : GameKit.Data.IDataObject
    {      
        [Tooltip("The type of the booster.")]
        public Booster type;
        [Tooltip("The localize key for the name of the booster in the store.")]
        public string storeLocalizedName;
        [Tooltip("The localize key for the name of the booster on kitchen scene.")]
        public string kitchenLocalizedName;

        [Tooltip("The icon of the booster for store.")]
        public Sprite icon;
        [Tooltip("The localize key for the description of the booster.")]
        public string localizedDescription;

        /// <summary>
        /// The enum name serves as the key, so two entries with the same type make Reload throw on
        /// a duplicate key.
        /// </summary>
        public string UniqueID { get { return type.ToString(); } }
    }

    [System.Serializable]
    public class BoostersSettings: MultiplyDataBox<BoosterParameters>
    {
        
    }

}
