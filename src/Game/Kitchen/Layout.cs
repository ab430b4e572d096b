/*
 * Turns the serialized layout elements into a lookup by utensil name and then by copy index.
 * GetSorter builds a new SorterLayoutElement on each call. Elements for the same utensil are
 * numbered 0, 1, 2… in ascending position.z, so the n-th placed copy of a utensil takes the n-th
 * slot.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using System.Linq;

namespace Game.Kitchen
{
    [Serializable]
    public class Layout
    {
        [Tooltip("Utensils data required to locate kitchen utensils on the kitchen table.")]
        public LayoutElement[] elements;
        private List<Utensils.Utensil> addedUtensils;

        public ILayoutElementSorter GetSorter()
        {
            return new SorterLayoutElement(elements);
        }

        public class SorterLayoutElement : Dictionary<string, Dictionary<int, LayoutElement>>, ILayoutElementSorter
        {
            public SorterLayoutElement(LayoutElement[] elemnts)
            {
                // Elements with no utensil reference are skipped, and grouping is by the prefab's
                // name, so two prefabs with the same name share one group.
                var groups = elemnts.Where(e => e.usedUtensil != null).GroupBy(o => o.usedUtensil.name);

                foreach (var group in groups)
                {
                    Add(group.Key, new Dictionary<int, LayoutElement>());
                    var listLayoutElements = group.ToList();

                    // Example: three slots for one utensil at z 2, 0 and 1 are stored as index 0
                    // (z 0), index 1 (z 1) and index 2 (z 2).
                    listLayoutElements.Sort((e1, e2) => e1.position.z.CompareTo(e2.position.z));

                    for (int i = 0; i < listLayoutElements.Count; i++)
                    {
                        this[group.Key].Add(i, listLayoutElements[i]);
                    }
                }
            }

            /// <summary>
            /// Returns null, rather than throwing, when the name is unknown or orderNumber is at or
            /// past the number of slots; callers read null as no slot for this copy.
            /// </summary>
            public LayoutElement GetElementFor(string utensilId, int orderNumber)
            {
                if (ContainsKey(utensilId) && this[utensilId].ContainsKey(orderNumber))
                {
                    return this[utensilId][orderNumber];
                }

                return null;
            }

            public IEnumerable<string> AllUtensilsID()
            {
                return this.Keys;
            }
        }
    }
}
