/*
 * Abstract game entity holding a utensil's grade data: AplyGradeData copies cooking time, slot
 * count and product price from an upgrade record, while orderNumber is freely settable.
 */
using Core;
using Game.Kitchen.Upgrades.Data;
using UnityEngine;

namespace Game.Kitchen.Utensils
{
    public abstract class Utensil : BaseGameEntity
    {
        public int orderNumber { get; set; }
        
        public int totalSlots { get; private set;}
        
        public int productPrice { get; private set; }
        public virtual float cookingTime { get; private set; }

        public virtual void AplyGradeData(DUpgrade byId)
        {
            cookingTime = byId.cookingTime;
            totalSlots = byId.quantity;
            productPrice = byId.productPrice;
        }
    }
}
