/*
 * Base for upgrade assets, identified by the asset name. The public two-argument ApplyTo filters
 * utensils through IsMine, reads the level and the new flag from the main profile, and looks up
 * the matching grade data record before handing it to the subclass.
 */
using UnityEngine;

namespace Game.Kitchen.Upgrades
{
    public abstract class Upgrade : ScriptableObject
    {
        public string uniqueId => name;
        
        public abstract int totalLevels { get; }

        protected abstract bool IsMine(Utensils.Utensil utensil);

        public virtual void ApplyTo(Kitchenware kitchen, int level, bool isNew)
        {
        }

        /// <summary>
        /// kitchenId is lowercased only for the data id, not for the profile queries.
        /// </summary>
        public void ApplyTo(Utensils.Utensil utensil, string kitchenId)
        {
            if (!IsMine(utensil)) {
                return;
            }
            
            var isNew = Profiles.Profile.main.IsNewUpgrade(uniqueId, kitchenId);
            var level = Profiles.Profile.main.GetUpgradeLevel(uniqueId, kitchenId);
            // Example: kitchenId "Bakery", asset name "oven" and level 2 give the id
            // "bakery_oven_2".
            var id = $"{kitchenId.ToLower()}_{name}_{level}";
            ApplyTo(utensil, global::Core.Data.DataManager.Data.ById<Data.DUpgrade>(id), isNew);
        }

        public abstract void ApplyTo(Utensils.Utensil utensil, Data.DUpgrade gradeData, bool isNew);
    }
}
