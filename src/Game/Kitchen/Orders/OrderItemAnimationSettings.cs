/*
 * Immutable wrapper around one AnimationRenderer collected for order items.
 */
using UnityEngine;

namespace Game.Kitchen.Orders {
    public class OrderItemAnimationSettings {
        public AnimationRenderer animation { get; }

        public OrderItemAnimationSettings(AnimationRenderer animation) {
            this.animation = animation;
        }
    }
}
