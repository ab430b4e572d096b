/*
 * Counts the touches whose phase is Began, so each finger counts once, on the frame it first
 * lands; with no touches the result is 0.
 */
using UnityEngine;

namespace UI.Tutorial
{
    public class ScreenTouchChecker : ITouchChecker
    {
        public int CountTouchDown()
        {
            int count = 0;

            for (int i = 0; i < Input.touchCount; i++)
            {
                if (Input.GetTouch(i).phase == TouchPhase.Began)
                {
                    count++;
                }
            }

            return count;
        }
    }
}
