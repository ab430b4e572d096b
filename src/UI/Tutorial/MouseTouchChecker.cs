/*
 * Reports 1 on the frame the left mouse button goes down, otherwise 0.
 */
using UnityEngine;

namespace UI.Tutorial
{
    public class MouseTouchChecker : ITouchChecker
    {
        public int CountTouchDown()
        {
            return Input.GetMouseButtonDown(0) ? 1 : 0;
        }
    }
}
