/*
 * One orderable item: product id, price, and display animation name, scale and offset.
 */
using UnityEngine;

namespace Game.Kitchen.Orders
{
    public interface IOrderItem
    {
        string  productId { get; }
        int     price { get; }
        string  animationName { get; }
        float   scale { get; }
        Vector2 offset { get; }
    }
}
