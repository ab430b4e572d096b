/*
 * Gives squared distance to a touch point and half squared tap size.
 */
using UnityEngine;

namespace Game.Kitchen.Utensils
{
    public interface ISortableByDistance
    {
        float GetSqrDistance(Vector3 touchPoint);
        float GetHalfSqrSizeTap();
    }
}
