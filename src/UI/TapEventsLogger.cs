/*
 * Every frame, counts the touches that began in that frame. If there is at least one, it writes a
 * single "TAPS" line with the seconds since the level loaded. Several simultaneous taps therefore
 * log one line.
 */
using Core.Logs;
using UnityEngine;

namespace UI
{
    public class TapEventsLogger : MonoBehaviour
    {
        private void Update()
        {
            int count = 0;
            foreach (var touch in Input.touches)
            {
                if (touch.phase == TouchPhase.Began)
                {
                    count++;
                }
            }

            if (count > 0)
            {
                CraftLog.LogToFile("TAPS", Time.timeSinceLevelLoad + "\tTAP");
            }
        }
    }
}
