/*
 * Times the first load. Once loading analytics is inited, it either sends the start event, records
 * Time.time and the active scene name and survives scene loads, or destroys itself when no loading
 * event is needed. Update then waits for a different active scene, reports the elapsed seconds as
 * the "ok" event, marks loading done and destroys itself. A pause while it is alive sends the
 * "out" event.
 */
using Game.Profiles;
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Core.Analytics.Metrica
{
    public class LoadingEventsMonitor : MonoBehaviour
    {
        private float timeAtLaunch;
        private string firstSceneName;

        private void Awake()
        {
            if (AnalyticsData.main.isLoadingInited)
            {
                StartLoadingAnalytics();
                return;
            }
            // Polls every frame until the init flag is true, then runs the same start logic as the
            // direct path.
            StartCoroutine(WaitForLoadingInited());
        }

        private IEnumerator WaitForLoadingInited()
        {
            yield return new WaitUntil(() => { return AnalyticsData.main.isLoadingInited; });
            StartLoadingAnalytics();
        }

        private void StartLoadingAnalytics()
        {
            if(AnalyticsData.main.isNeedSendLoadingEvent)
            {
                MetricaAnalyticsManager.main.loadingAnalyticsSender.SendLoadingStartEvent();
                timeAtLaunch = Time.time;
                firstSceneName = SceneManager.GetActiveScene().name;
                // Persisting is needed because the scene change it waits for would otherwise
                // destroy this object before it could report.
                DontDestroyOnLoad(gameObject);
            } else
            {
                Destroy(gameObject);
            }
        }

        private void Update()
        {
            // firstSceneName stays null until the start logic records it, so Update does nothing
            // while waiting for init or when no event is needed.
            if(!string.IsNullOrEmpty(firstSceneName))
            {
                if(SceneManager.GetActiveScene().name != firstSceneName)
                {
                    float timeAtFinish = Time.time;
                    // Elapsed scaled game time, for example launch at 1.5 and finish at 7.25
                    // reports 5.75 seconds.
                    float dif = timeAtFinish - timeAtLaunch;
                    MetricaAnalyticsManager.main.loadingAnalyticsSender.SendLoadingOkEvent(dif);
                    
                    AnalyticsData.main.SetLoadingDone();
                    Destroy(gameObject);
                }
            }
        }

        private void OnApplicationPause(bool pause)
        {   
            // This can fire while still waiting for init, so an "out" event may be reported before
            // any "start" event.
            if(pause)
            {
                MetricaAnalyticsManager.main.loadingAnalyticsSender.SendLoadingOutEvent();
            }
        }
    }
}
