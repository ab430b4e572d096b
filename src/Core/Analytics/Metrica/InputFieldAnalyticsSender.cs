/*
 * Reports name-entry dialog actions to the Metrica manager as a "Name" event. Its single parameter
 * uses the input owner (pet or player) as the key and the action as the value.
 */
using Game.Dialogs;
using System.Collections.Generic;

namespace Core.Analytics.Metrica
{
    public class InputFieldAnalyticsSender
    {
        public void SendInputEvent(InputName nameOwner, InputEvent eventType)
        {
            var events = new Dictionary<string, object>();
            events.Add(GetString(nameOwner), GetString(eventType));
            MetricaAnalyticsManager.main.ReportEvent("Name", events);
        }

        /// <summary>
        /// Any owner not in the switch maps to an empty string, and that empty string is still used
        /// as the event key.
        /// </summary>
        private string GetString(InputName nameOwner)
        {
            switch (nameOwner)
            {
                case InputName.Pet:
                    return "pet";
                case InputName.Player:
                    return "player";             
            }
            return string.Empty;
        }

        /// <summary>
        /// Unmapped actions likewise become an empty value rather than skipping the report.
        /// </summary>
        private string GetString(InputEvent inputEvent)
        {
            switch (inputEvent)
            {
                case InputEvent.Open:
                    return "open";
                case InputEvent.EnterClick:
                    return "enter";
                case InputEvent.OKButton:
                    return "okbutton";
                case InputEvent.Out:
                    return "out";
            }
            return string.Empty;
        }
    }
}
