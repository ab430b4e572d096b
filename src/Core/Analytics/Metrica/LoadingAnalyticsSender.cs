/*
 * Reports loading-phase events under the "loading" event name, each nested under "first-run" or
 * "second-run" according to AnalyticsData.main.startLoadingNumber. Step events requested before
 * AnalyticsData.main.isLoadingInited becomes true are queued on a lazily created
 * MetricaWaitObject, which runs them once the flag is true. Each queued step checks
 * isNeedSendLoadingEvent again only when it actually runs.
 */
using Game.Profiles;
using System.Collections.Generic;
using UnityEngine;

namespace Core.Analytics.Metrica
{
    public class LoadingAnalyticsSender
    {
        public void SendLoadingStartEvent()
        {
            List<object> loadingStartParameters = new List<object>();
            loadingStartParameters.Add("starts");
            SendLoadingEvent(loadingStartParameters);
        }

        /// <summary>
        /// Produces the payload ["ok", {"timeok": seconds}], so the duration sits in a dictionary
        /// nested inside the list.
        /// </summary>
        public void SendLoadingOkEvent(float secondsOfLoading)
        {
            List<object> loadingOkParams = new List<object>();
            loadingOkParams.Add("ok");
            Dictionary<string, object> timeParams = new Dictionary<string, object>();
            timeParams.Add("timeok", secondsOfLoading);
            loadingOkParams.Add(timeParams);
            SendLoadingEvent(loadingOkParams);
        }

        public void SendLoadingOutEvent()
        {
            List<object> loadingOnPauseParams = new List<object>();
            loadingOnPauseParams.Add("out");
            SendLoadingEvent(loadingOnPauseParams);
        }

        /// <summary>
        /// Sends at once when loading analytics is already inited; otherwise the step is deferred
        /// until the flag turns true.
        /// </summary>
        public void SendLoadingStepEvent(string step)
        {
            if(AnalyticsData.main.isLoadingInited)
            {
                SendLoadingStepEventIfNeeded(step);
                return;
            }
            WaitForSendingLoadingStepEvent(step);
        }

        /// <summary>
        /// Unity's overloaded null check treats the wait object as null once it has destroyed
        /// itself after flushing, so a later wait builds a new one.
        /// </summary>
        private MetricaWaitObject waitObject;
        private MetricaWaitObject WaitObject
        {
            get
            {
                if (waitObject == null)
                {
                    waitObject = new GameObject().AddComponent<MetricaWaitObject>();
                    waitObject.StartWait(() => { return AnalyticsData.main.isLoadingInited; });
                }
                return waitObject;
            }
        }

        private void SendLoadingStepEventIfNeeded(string step)
        {
            if(!AnalyticsData.main.isNeedSendLoadingEvent)
            {
                return;
            }
            Dictionary<string, object> stepParameters = new Dictionary<string, object>();
            stepParameters.Add("step", step);
            SendLoadingEvent(stepParameters);
        }

        private void SendLoadingEvent(object loadingParameters)
        {
            Dictionary<string, object> eventParameters = new Dictionary<string, object>();
            // Any startLoadingNumber other than 0 or 1 adds no key, so the "loading" event is
            // still reported but carries none of the given parameters.
            if (AnalyticsData.main.startLoadingNumber == 0)
            {
                eventParameters.Add("first-run", loadingParameters);
            }
            else if (AnalyticsData.main.startLoadingNumber == 1)
            {
                eventParameters.Add("second-run", loadingParameters);
            }
            MetricaAnalyticsManager.main.ReportEvent("loading", eventParameters);
        }

        private void WaitForSendingLoadingStepEvent(string step)
        {
            WaitObject.AddAction(() => { SendLoadingStepEventIfNeeded(step); }); ;
        }
    }
}
