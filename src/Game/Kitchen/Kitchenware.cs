/*
 * Sorts utensil prefabs into three lists by UtensilType so KitchenBuilder can spawn each group its
 * own way. Common utensils are spawned plainly, new-upgrade ones get a new-upgrade animation, and
 * old-upgrade ones are spawned as stripped temporary objects that play an old-upgrade animation.
 */
using Game.Kitchen.Utensils;
using System.Collections.Generic;

namespace Game.Kitchen
{
    // Contains all kitchenware that should be spawned on the kitchen table.
    // Any addition should be placed into KitchenBuilder
    public class Kitchenware
    {
        private List<Utensil> utensils = new List<Utensil>();
        private List<Utensil> newUtensils = new List<Utensil>();
        private List<Utensil> oldUtensils = new List<Utensil>();

        /// <summary>
        /// The switch has no default, so a type outside the three cases is dropped without error.
        /// </summary>
        public void AddUtensil(Utensil utensil, UtensilType type)
        {
            switch (type)
            {
                case UtensilType.Common:
                    utensils.Add(utensil);
                    break;
                case UtensilType.NewUpgrade:
                    newUtensils.Add(utensil);
                    break;
                case UtensilType.OldUpgrade:
                    oldUtensils.Add(utensil);
                    break;
            }
        }

        /// <summary>
        /// Returns the stored list itself rather than a snapshot, so the caller sees later
        /// AddUtensil calls.
        /// </summary>
        public IEnumerable<Utensil> CommonUtensils()
        {
            return utensils;
        }

        public IEnumerable<Utensil> NewUtensils()
        {
            return newUtensils;
        }

        public IEnumerable<Utensil> OldUtensils()
        {
            return oldUtensils;
        }
    }
}
