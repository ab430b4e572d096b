/*
 * Keeps placement elements grouped under a utensil id string, each with a position, a uniform
 * scale and an order number. AddElement appends to the id's list and creates the list on first
 * use. GetElement finds an element by id and order number.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Game.Kitchen
{
    public class TableLayout
    {
        private Dictionary<string, List<Element>> layoutElements = new Dictionary<string, List<Element>>();
        
        public Element GetElement(string utensilId, int orderNumber)
        {
            if (layoutElements.ContainsKey(utensilId))
            {
                // When several elements in one list share an order number, the one added first
                // wins; no match gives null.
                return layoutElements[utensilId].FirstOrDefault(e => e.orderNumber == orderNumber);
            }
            
            // An id that was never added also gives null rather than throwing.
            return null;
        }

        public void AddElement(string utensilId, Element element)
        {
            if (!layoutElements.ContainsKey(utensilId))
            {
                layoutElements.Add(utensilId, new List<Element>());
            }
            
            layoutElements[utensilId].Add(element);
        }

        public class Element
        {
            public Vector3 position { get; private set; }
            public Vector3 scale { get; private set; }
            public int orderNumber { get; private set; }

            public Element(float posX, float posY, float posZ, float uniformScale, int orderNo)
            {
                position = new Vector3(posX, posY, posZ);
                // A single factor fills all three axes, so 2 becomes (2, 2, 2).
                scale = new Vector3(uniformScale, uniformScale, uniformScale);
                orderNumber = orderNo;
            }
        }
    }
}
