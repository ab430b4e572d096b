/*
 * A product bowl whose GetBowlProduct returns the ComplexProduct assigned to its public field.
 */
using Game.Kitchen.Core;
using Game.Kitchen.Products;
using UnityEngine;

namespace Game.Kitchen.Utensils {
        public class ComplexProductBowl : ProductBowl {
                [Tooltip("The complex product the bowl can give.")]
                public ComplexProduct product;

                protected override IProduct GetBowlProduct() {
                        return product;
                }
        }
}
