using System.Collections.Generic;
using Game.Profiles;
using Game.Timing;
using NUnit.Framework;
using UnityEngine;

namespace Tests
{
    public class TimersTests : GameTest
    {
        /// <summary>
        /// The app goes to the background (the clock saves itself), the device runs on for the given time, and the
        /// game starts again. The clock counts the device's uptime, not frames, and a saved play time of 0 means a
        /// first launch, so some real time is played first.
        /// </summary>
        private static void CloseAndStartAgain(long deviceRanWhileClosedMs = 0)
        {
            System.Threading.Thread.Sleep(10);
            PlayerLoop.SendApplicationPause(true);
            PlayerPrefs.SetString("CLOSE_UPTIME", (long.Parse(PlayerPrefs.GetString("CLOSE_UPTIME")) - deviceRanWhileClosedMs).ToString());
            PlayerLoop.Reset();
            ResetGameStatics();
        }

        [Test]
        public void LongRunningTimerRunsWithFramesAndSurvivesARestart()
        {
            var ticks = new List<float>();
            var timer = InGameTimers.main.CreateTimer("life_video_timer", 2);
            timer.Run((left, part) => ticks.Add(left), null);
            Step(30);
            Assert.AreEqual(1f, ticks[ticks.Count - 1], 0.1f);

            CloseAndStartAgain();
            var again = InGameTimers.main.GetTimer("life_video_timer");
            Assert.AreNotSame(timer, again);
            Assert.AreEqual(timer.startTime, again.startTime);
            Assert.IsFalse(again.elapsed);
            var elapsed = false;
            var framesLeft = (int)(again.secondsToEnd / Frame);
            again.Run(null, () => elapsed = true);
            Step(framesLeft - 2);
            Assert.IsFalse(elapsed);
            StepUntil(() => elapsed, 5);
        }

        [Test]
        public void FrameTimersPauseProlongAndEndOnce()
        {
            var left = -1f;
            var ended = 0;
            var id = TimeManager.main.StartTimer(1f, (l, part) => left = l, () => ended++);
            var patientLeft = -1f;
            var patientEnded = false;
            TimeManager.main.StartTimer(0.5f, (l, part) => patientLeft = l, () => patientEnded = true, true);

            TimeManager.main.PauseTimer(id);
            Step(30);
            Assert.AreEqual(-1f, left);
            Assert.AreEqual(0f, patientLeft);
            TimeManager.main.ResumeTimer(id);
            TimeManager.main.ProlongTimer(id, 5f);
            Step(15);
            Assert.AreEqual(0.5f, left, 0.01f);
            TimeManager.main.ProlongTimerDurationBy(id, 2f);
            Step(44);
            Assert.AreEqual(0, ended);
            Step(3);
            Assert.AreEqual(1, ended);
            Step(30);
            Assert.AreEqual(1, ended);
            Assert.IsFalse(patientEnded);
        }

        [TestCase(61000, true, TestName = "Device time while the game was closed counts")]
        [TestCase(-3600000, false, TestName = "A reboot while the game was closed adds nothing")]
        public void TimeWhileClosedCountsOnlyOnTheSameDeviceUptime(long deviceRanWhileClosedMs, bool elapsed)
        {
            InGameTimers.main.CreateTimer("attempt_timer", 60);
            CloseAndStartAgain(deviceRanWhileClosedMs);
            Assert.AreEqual(elapsed, InGameTimers.main.GetTimer("attempt_timer").elapsed);
        }

        [Test]
        public void WithoutTheTimeServerTheClockKeepsDeviceTime()
        {
            // The request to the time server went out when the clock woke; it ends as a network error here.
            var clock = SecureTimeManager.main;
            Set(clock, "ntpTimeAtLaunch", 5000L);
            Step(2);
            Assert.AreEqual(0L, Get(clock, "ntpTimeAtLaunch"));
        }

        [Test]
        public void BackFromTheBackgroundTheClockTakesItsCorrectionFromTheTimeServersDate()
        {
            var clock = SecureTimeManager.main;
            Step(2);
            // The time servers' hosts reach a listener whose Date is 5 s behind the device's clock.
            var probe = new System.Net.Sockets.TcpListener(System.Net.IPAddress.Loopback, 0);
            probe.Start();
            var url = "http://127.0.0.1:" + ((System.Net.IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            using (var listener = new System.Net.HttpListener())
            {
                listener.Prefixes.Add(url + "/");
                listener.Start();
                listener.BeginGetContext(result =>
                {
                    var response = listener.EndGetContext(result).Response;
                    response.Headers["Date"] = System.DateTime.UtcNow.AddSeconds(-5).ToString("r");
                    response.Close();
                }, null);
                System.Environment.SetEnvironmentVariable(UnityEngine.Networking.UnityWebRequest.RedirectVariable, url);
                Set(clock, "ntpTimeAtLaunch", -1L);
                PlayerLoop.SendApplicationPause(true);
                PlayerLoop.SendApplicationPause(false);
                var atLaunch = (long)Get(clock, "gameDurationAtLaunch");
                StepUntilAnswered(() => (long)Get(clock, "ntpTimeAtLaunch") != -1L);
                // The Date has whole seconds, so the offset is 5 to 6 s, and the play time at launch gains it.
                var offset = (long)Get(clock, "ntpTimeAtLaunch");
                Assert.That(offset, Is.InRange(5000L, 6500L));
                Assert.AreEqual(atLaunch + offset, (long)Get(clock, "gameDurationAtLaunch"));
            }
        }
    }
}
