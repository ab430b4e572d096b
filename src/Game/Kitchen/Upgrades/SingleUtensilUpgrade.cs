/*
 * Configures utensil upgrades where each level is one utensil prefab. ApplyTo adds the prefab for
 * the requested level to the kitchen. When the upgrade was just bought, it also adds the previous
 * level's prefab marked as old, in the same way as the multi-utensil variant but with a single
 * item per level.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Game.Kitchen.Upgrades.Data;
using UnityEngine;

namespace Game.Kitchen.Upgrades
{
    [Serializable]
    public class SingleUpgradeLevel
    {
        [Tooltip("The prefab of the utensil corresponding to a specific level of upgrade.")]
        public Utensils.Utensil utensil;
    }

    [CreateAssetMenu(fileName = "new_single_utensil_upgrade", menuName = "Cooking Queen/Upgrades/Single Utensil")]
    public class SingleUtensilUpgrade : Upgrade
    {
        [Tooltip("The array of utensils. One for each level.")]
        public List<SingleUpgradeLevel> levels = new List<SingleUpgradeLevel>();

        /// <summary>
        /// Ownership is decided by name equality with any level's utensil, not by reference.
        /// </summary>
        protected override bool IsMine(Utensils.Utensil utensil)
        {
            return levels.Any(o => o.utensil.name == utensil.name);
        }

        /// <summary>
        /// Level is a 0-based index into levels; level 0 has no predecessor, so no old utensil is
        /// added.
        /// </summary>
        public override void ApplyTo(Kitchenware kitchen, int level, bool isNew)
        {
            kitchen.AddUtensil(levels[level].utensil, isNew ? UtensilType.NewUpgrade : UtensilType.Common);
            
            if (isNew && level > 0) {
                kitchen.AddUtensil(levels[level - 1].utensil, UtensilType.OldUpgrade);
            }
        }

        public override void ApplyTo(Utensils.Utensil utensil, DUpgrade gradeData, bool isNew)
        {
            utensil.AplyGradeData(gradeData);
        }

        public override int totalLevels => levels.Count;
    }
}
