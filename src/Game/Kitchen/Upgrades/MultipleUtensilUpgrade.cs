/*
 * Configures utensil upgrades where each level places several copies of one prefab on a kitchen.
 * MultipleUtensilUpgrade picks a level entry by index, and that entry adds totalUtensils copies
 * through Kitchenware.AddUtensil. When the upgrade was just bought, the previous level's copies
 * are also added, marked as old, so both sets can be animated. Grade data for a single utensil is
 * passed straight to that utensil.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Game.Kitchen.Upgrades.Data;
using UnityEngine;

namespace Game.Kitchen.Upgrades
{
    [Serializable]
    public class MultipleUtensilUpgradeLevel
    {
        [Tooltip("The prefab of the utensil corresponding to a specific level of upgrade.")]
        public Utensils.Utensil utensilPrefab;

        [Tooltip("The number of utensil on a kitchen table.")]
        public int totalUtensils;

        /// <summary>
        /// Adds totalUtensils copies of utensilPrefab, all with the same type; a count of 0 or less
        /// adds nothing.
        /// </summary>
        public void ApplyTo(Kitchenware kitchen, UtensilType type)
        {
            for (var i = 0; i < totalUtensils; i++) {
                kitchen.AddUtensil(utensilPrefab, type);
            }
        }
    }

    [CreateAssetMenu(fileName = "new_multiple_utensil_upgrade", menuName = "Cooking Queen/Upgrades/Multiple Utensil")]
    public class MultipleUtensilUpgrade : Upgrade
    {
        [Tooltip("The array of prefabs and number of entities to add per level.")]
        public List<MultipleUtensilUpgradeLevel> levels = new List<MultipleUtensilUpgradeLevel>();

        public override int totalLevels => levels.Count;

        /// <summary>
        /// Ownership is decided by object name, so a utensil belongs to this upgrade when any
        /// level's prefab has the same name.
        /// </summary>
        protected override bool IsMine(Utensils.Utensil utensil)
        {
            return levels.Any(o => o.utensilPrefab.name == utensil.name);
        }

        /// <summary>
        /// level is a 0-based index into levels and must be below totalLevels. When isNew, the
        /// current level is added as NewUpgrade and, from level 1 up, the previous level is added
        /// again as OldUpgrade; e.g. isNew with level 2 adds levels[2] as NewUpgrade and levels[1]
        /// as OldUpgrade. Otherwise only the current level is added, as Common.
        /// </summary>
        public override void ApplyTo(Kitchenware kitchen, int level, bool isNew)
        {
            levels[level].ApplyTo(kitchen, isNew ? UtensilType.NewUpgrade : UtensilType.Common);

            if (isNew && level > 0) {
                levels[level - 1].ApplyTo(kitchen, UtensilType.OldUpgrade);
            }
        }

        public override void ApplyTo(Utensils.Utensil utensil, DUpgrade gradeData, bool isNew)
        {
            utensil.AplyGradeData(gradeData);
        }
    }
}
