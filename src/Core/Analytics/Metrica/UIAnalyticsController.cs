using System.Collections.Generic;
using System.Linq;
using Core.Data.Levels;
using Game.Boosters;
using Game.Data.Levels;
using Game.Levels;
using Game.Profiles;
using UnityEngine;

namespace Core.Analytics.Metrica

{
    /// <summary>
    /// Tracks the stack of open screens and reports each screen change with its reason and the
    /// element that caused it.
    /// </summary>
    public class UIAnalyticsController : Singleton<UIAnalyticsController>
    {
        /// <summary>
        /// Ordered oldest to newest; the last entry is treated as the screen currently on top.
        /// </summary>
        private List<Transform> openedScreens = new List<Transform>();


        private ScreenChangeReason reason;
        private string nameOfElement;

        //if closed screen was opened by button - there will be stored button's parent screen
        //it will be used to send statistic by button ONLY if this screen wasn't closed.
        private Transform screenBeforeButton;

        //set when the application quits to prevent sending events from screens that are closed while quitting
        private bool isQuit;

        protected override void Awake()
        {
            base.Awake();
            SetChangeReason(ScreenChangeReason.auto);
        }

        /// <summary>
        /// A button reason remembers the current top screen so the later button event is only sent
        /// if that screen is still on top.
        /// </summary>
        public void SetChangeReason(ScreenChangeReason reason, string nameOfElement = "none")
        {
            this.reason = reason;
            this.nameOfElement = nameOfElement;
            if (reason == ScreenChangeReason.button && openedScreens != null && openedScreens.Count > 0)
            {
                screenBeforeButton = openedScreens.Last();
            }
        }

        public void SendButtonEvent()
        {
            if (openedScreens != null && openedScreens.Count > 0)
            {
                // If the screen that owned the button has since closed, no event is sent, but the
                // reason is still reset to auto.
                if (screenBeforeButton == openedScreens.Last())
                {
                    SendEvent(openedScreens.Last().name);
                }

                SetChangeReason(ScreenChangeReason.auto);
            }
        }

        /// <summary>
        /// An event is sent only when the added screen is last in the list; with one screen the
        /// previous name is UIEvent.noneScreen.
        /// </summary>
        public void AddScreen(Transform screen)
        {
            openedScreens.Add(screen);
            openedScreens = openedScreens.OrderBy(s => s.GetSiblingIndex()).ToList();
            int lastIndex = openedScreens.Count - 1;
            if (screen == openedScreens[lastIndex])
            {
                SendEvent(lastIndex == 0 ? UIEvent.noneScreen : openedScreens[lastIndex - 1].name);
            }
        }

        /// <summary>
        /// Index and last position are read before removal, so an event fires only when the top
        /// screen closes and another stays open; a screen not in the list gives -1 and sends nothing.
        /// </summary>
        public void CloseScreen(Transform screen)
        {
            int index = openedScreens.IndexOf(screen);
            int lastIndex = openedScreens.Count - 1;
            openedScreens.Remove(screen);
            if (index == lastIndex && openedScreens.Count > 0)
            {
                SendEvent(screen.name);
            }
        }

        private void OnApplicationQuit()
        {
            isQuit = true;
        }

        /// <summary>
        /// Reads the new top screen from the list, so callers must leave at least one screen open
        /// when this runs.
        /// </summary>
        private void SendEvent(string previousScreenName)
        {
            if (isQuit)
            {
                return;
            }
            MetricaAnalyticsManager.main.SendUIEvent(previousScreenName, openedScreens.Last().name, reason, nameOfElement);
        }
    }
}
