/*
 * Counts new presses each frame and reports them to the callbacks given through SetActions,
 * reading the mouse when one is present and touches otherwise. The owner must call Update every
 * frame, since this class is not a MonoBehaviour.
 */
using System;
using UnityEngine;

namespace UI.Tutorial
{
    public class TutorialClicksRegistrator
    {
        private ITouchChecker touchSource;

        private Action onClick;
        private Action<int> onRegisterClicks;

        public TutorialClicksRegistrator()
        {
            if (Input.mousePresent)
            {
                touchSource = new MouseTouchChecker();
            }
            else
            {
                touchSource = new ScreenTouchChecker();
            }
        }

        public void Update()
        {
            if (onRegisterClicks != null)
            {
                var tochesCount = touchSource.CountTouchDown();

                // For example, two fingers landing in the same frame give onRegisterClicks(2)
                // followed by a single onClick.
                if (tochesCount > 0)
                {
                    onRegisterClicks(tochesCount);
                    onClick?.Invoke();
                }
            }
        }

        public void SetActions(Action onClick, Action<int> onRegisterClicks)
        {
            this.onClick = onClick;
            this.onRegisterClicks = onRegisterClicks;
        }
    }
}
