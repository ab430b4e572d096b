/*
 * Renders one item slot of a visitor's order bubble. SetProductAnimations clones each product
 * animation template under this transform, hidden, on a fixed sorting layer and order. ShowOrder
 * shows only the clones that have the item's animation name, applies the item's scale and offset,
 * and remembers the shown clone. Complete hides every clone and hands off to the child received
 * animation. DoFade shrinks the remembered clone to zero.
 */
using System.Collections.Generic;
using DG.Tweening;
using Game.Kitchen.Orders;
using UnityEngine;

namespace Game.Kitchen.Visitors
{
    public class OrderRenderer : MonoBehaviour
    {
        private OrderItemReceivedAnimation orderItemReceivedAnimation;
        private AnimationRenderer activeAnimation;

        /// <summary>
        /// Holds the per-slot clones, not the templates; each SetProductAnimations call appends
        /// more clones and keeps the earlier ones.
        /// </summary>
        private List<OrderItemAnimationSettings> animations = new List<OrderItemAnimationSettings>();

        private void Awake()
        {
            // Passing true finds the child even while it is inactive.
            orderItemReceivedAnimation = GetComponentInChildren<OrderItemReceivedAnimation>(true);
        }

        public void SetProductAnimations(OrderItemAnimationSettings[] animations)
        {
            foreach (var animation in animations)
            {
                AddAnimationRenderer(animation);
            }
        }

        private void AddAnimationRenderer(OrderItemAnimationSettings settings)
        {
            var anim = settings.animation.Clone();
            anim.SetParent(transform);
            anim.transform.localPosition = Vector3.zero;
            anim.transform.localScale = Vector3.one;
            anim.SetVisible(false);
            anim.SetSortingLayerName("VisitorBubble");
            anim.SetSortingOrder(10);
            animations.Add(new OrderItemAnimationSettings(anim));
        }

        public void ShowOrder(IOrderItem orderData)
        {
            foreach (var anim in animations)
            {
                // If several clones have the name, all of them are shown and the last one becomes
                // active. If none match, all are hidden and activeAnimation keeps its previous
                // value.
                if (anim.animation.HasAnimation(orderData.animationName))
                {
                    anim.animation.SetVisible(true);
                    anim.animation.ShowAnimation(orderData.animationName);
                    // The item's scale and offset replace the one and zero set when the clone was
                    // made, which also undoes a previous DoFade shrink.
                    anim.animation.transform.localScale = Vector3.one * orderData.scale;
                    anim.animation.transform.localPosition = orderData.offset;
                    activeAnimation = anim.animation;
                }
                else
                {
                    anim.animation.SetVisible(false);
                }
            }
        }

        public void Complete(Sprite comboLevel, OrderItemReceivedAnimation.OnAnimationCompletedDelegate onAnimationCompleted)
        {
            foreach (var anim in animations)
            {
                anim.animation.SetVisible(false);
            }

            orderItemReceivedAnimation.Run(comboLevel, onAnimationCompleted);
        }

        public void DoFade(float duration)
        {
            if (activeAnimation != null)
            {
                // Scaling to zero only hides the item visually; the next ShowOrder sets the scale
                // again.
                activeAnimation.transform.DOScale(0f, duration);
            }
        }
    }
}
