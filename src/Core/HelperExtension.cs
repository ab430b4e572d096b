/*
 * Reparents a Transform and resets its local scale to one and its local position and rotation to
 * zero. It returns the Transform so calls can be chained.
 */
using UnityEngine;

namespace Core
{
    //вспомогательный класс, методы вынесены в класс расширения Transform
    public static class HelperExtension
    {
        public static Transform SetParentZero(this Transform child, Transform parent)
        {
            child.SetParent(parent);
            child.localScale = Vector3.one;
            child.localPosition = Vector3.zero;
            child.localEulerAngles = Vector3.zero;
            return child;
        }
    }

}
