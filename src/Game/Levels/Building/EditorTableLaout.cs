/*
 * Places spawned utensils on layout slots and counts how many copies of each utensil name it has
 * placed, so each new copy takes the next slot from the sorter. BeginLayout must run before any
 * LocateUtensil call to seed the counters, and EndLayout clears them afterwards; KitchenBuilder
 * wraps all of its spawning between the two.
 */
using System.Collections.Generic;
using Game.Kitchen;
using Game.Kitchen.Utensils;
using UnityEngine;

namespace Game.Levels.Building
{
    public class EditorTableLaout : ITableLayout
    {
        private ILayoutElementSorter tableLaout;
        private Dictionary<string, int> addedUtensils = new Dictionary<string, int>();

        public EditorTableLaout(Kitchen.Layout l)
        {
            tableLaout = l.GetSorter();
        }

        public void BeginLayout()
        {
            addedUtensils.Clear();

            foreach (var utensilID in tableLaout.AllUtensilsID())
            {
                // Seeds a zero count for every name the layout knows, so the increment in
                // LocateUtensil can index the dictionary directly.
                addedUtensils.Add(utensilID, 0);
            }
        }

        public void LocateUtensil(Utensil utensil)
        {
            int addedUtensilsCount = 0;
            // An unknown name leaves the count at 0; GetElementFor then returns null and the
            // utensil stays where it was instantiated.
            addedUtensils.TryGetValue(utensil.name, out addedUtensilsCount);

            var layoutElement = tableLaout.GetElementFor(utensil.name, addedUtensilsCount);
            if (layoutElement != null)
            {
                utensil.orderNumber = addedUtensilsCount;
                utensil.transform.localPosition = layoutElement.position;
                utensil.transform.localScale = new Vector3(layoutElement.scale, layoutElement.scale, layoutElement.scale);

                SetRenderSettings(utensil.GetComponent<Renderer>(), layoutElement);
                TryApplyClickAreaSettings(utensil, layoutElement);

                // The counter moves on only after a successful placement. Example: with two slots
                // for a utensil, the third copy asks for index 2, gets null and is left unplaced.
                // Any name that finds a slot was seeded in BeginLayout, so the indexer finds the
                // key.
                addedUtensils[utensil.name]++;
            }
        }

        private void SetRenderSettings(Renderer renderer, Kitchen.LayoutElement element)
        {
            if (renderer != null)
            {
                renderer.sortingLayerName = element.sortingLayerName;
                renderer.sortingOrder = element.sortingOrder;
            }
        }

        private void TryApplyClickAreaSettings(Utensil utensil, Kitchen.LayoutElement element)
        {
            var boxColider = utensil.GetComponent<BoxCollider2D>();
            // An all-zero click area counts as not set, so the collider keeps its own size and
            // offset.
            if (boxColider != null && element.clickArea != Rect.zero)
            {
                boxColider.size = element.clickArea.size;
                boxColider.offset = element.clickArea.position;
            }
        }

        public void EndLayout()
        {
            addedUtensils.Clear();
        }
    }
}
