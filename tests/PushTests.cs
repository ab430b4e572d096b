/*
 * Checks the push reminders posted through OneSignal: the return reminder scheduled on start, the
 * DELETE that cancels the previous run's reminder on a redirected server, the daily bonus reminder
 * moved out of the night, and a task reminder that replaces the last one. Each test reads the
 * newest posted notification's data dictionary, parses its send_after back to UTC, and checks the
 * id kept under LastNotificationId in PlayerPrefs.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Core.Analytics.CraftOneSignal;
using Core.Data;
using Game.DailyBonus;
using Game.Profiles;
using Game.Tasks;
using I2.Loc;
using NUnit.Framework;
using UnityEngine;

namespace Tests
{
    public class PushTests : GameTest
    {
        /// <summary>
        /// English texts for every term the reminders read; %TASK_NAME% in PUSH_NOTIFICATION_4 is
        /// filled with the task name, TASK_2's text here.
        /// </summary>
        private static readonly Dictionary<string, string> Texts = new Dictionary<string, string>
        {
            { "Notifications/PUSH_NOTIFICATION_5", "We miss you" },
            { "Notifications/PUSH_NOTIFICATION_TITLE_5", "Come back" },
            { "Notifications/PUSH_NOTIFICATION_4", "New task: %TASK_NAME%" },
            { "Notifications/PUSH_NOTIFICATION_TITLE_4", "Tasks" },
            { "Quests/TASK_2", "Paint the cafe" },
            { "Notifications/DAILY_BONUS_NOTIFICATION_1", "Your gift is ready" },
            { "Notifications/DAILY_BONUS_NOTIFICATION_TITLE_1", "Daily bonus" },
        };

        private readonly List<string> logs = new List<string>();

        [SetUp]
        public void PrepareTexts()
        {
            // Posted notifications are cleared and the terms written into the first localization
            // source for each test, then undone in TearDown, so Last reads a notification posted
            // by the current test.
            OneSignal.ClearPostedNotifications();
            foreach (var text in Texts) LocalizationManager.Sources[0].terms[text.Key] = new Dictionary<string, string> { { "en", text.Value } };
            Application.logMessageReceived += OnLog;
        }

        [TearDown]
        public void RemoveTexts()
        {
            Application.logMessageReceived -= OnLog;
            foreach (var text in Texts) LocalizationManager.Sources[0].terms.Remove(text.Key);
            OneSignal.ClearPostedNotifications();
        }

        private void OnLog(string condition, string stackTrace, LogType type)
        {
            // Every log message is kept, because two tests wait for a particular line to appear.
            logs.Add(condition);
        }

        private static Dictionary<string, object> Last()
        {
            return OneSignal.PostedNotifications.Last().Data;
        }

        private static DateTime SendAfterUtc(Dictionary<string, object> data)
        {
            // send_after is a UTC time as year-month-day hours:minutes:seconds followed by the
            // literal GMT+0000; parsing with the invariant culture gives the time back for
            // comparison with UTC values.
            return DateTime.ParseExact((string)data["send_after"], "yyyy-MM-dd HH:mm:ss 'GMT+0000'", CultureInfo.InvariantCulture);
        }

        [Test]
        public void InitThenStartSchedulesTheReturnReminderForThisDevice()
        {
            OneSignalManager.main.Init();
            Step();

            var reminder = Last();
            Assert.AreEqual(OneSignal.OSInFocusDisplayOption.None, OneSignal.inFocusDisplayType);
            Assert.AreEqual("YOUR_ONESIGNAL_ANDROID_APP_ID", reminder["app_id"]);
            CollectionAssert.AreEqual(new[] { OneSignal.FakeUserId }, (IEnumerable<string>)reminder["include_player_ids"]);
            Assert.AreEqual("We miss you", ((Dictionary<string, string>)reminder["contents"])["en"]);
            Assert.AreEqual("Come back", ((Dictionary<string, string>)reminder["headings"])["en"]);
            var hours = (SendAfterUtc(reminder) - DateTime.UtcNow).TotalHours;
            // The upper end of the range covers the case where the 36 hours land in the night and
            // the reminder moves to 14:00 the next day.
            Assert.That(hours, Is.InRange(35.9, 51.0), "in 36 hours, or at 14:00 after the night that it falls in");
            // The posted reminder's id is saved so the next start can cancel it, as the second
            // test shows.
            Assert.AreEqual(OneSignal.PostedNotifications.Last().Id, PlayerPrefs.GetString("LastNotificationId"));
        }

        [Test]
        public void WithTheHostsRedirectedTheStartCancelsTheLastRunsReminderOnTheServerStandIn()
        {
            // An id stored by an earlier run makes Init send one DELETE for it; the test waits for
            // the log of the 200 answer and counts the requests the redirected server received.
            PlayerPrefs.SetString("LastNotificationId", "last-run");
            using (var server = RedirectedServer())
            {
                OneSignalManager.main.Init();
                StepUntilAnswered(() => logs.Contains("Try to Clear notification:last-run from server and recieve code:200"));
                Assert.AreEqual(1, server.Count("DELETE", "/api/v1/notifications/last-run"));
                // The new reminder was posted before the answer came, so its id is kept.
                Assert.AreEqual(OneSignal.PostedNotifications.Last().Id, PlayerPrefs.GetString("LastNotificationId"));
            }
        }

        [Test]
        public void ADailyBonusReminderDueAtNightMovesToTenInTheMorning()
        {
            var tomorrow = DateTime.Today.AddDays(1);
            foreach (var due in new[] { tomorrow.AddHours(15), tomorrow.AddHours(3) })
            {
                // The timer is removed first so each pass creates it anew.
                InGameTimers.main.RemoveTimer("daily_bonus_timer");
                // The bonus unlocks at due, a day before its timer ends.
                InGameTimers.main.CreateTimer("daily_bonus_timer", (float)(due.AddDays(1) - DateTime.Now).TotalSeconds);
                new DailyBonusController().RegistratePushNotification();
                Assert.AreEqual("Your gift is ready", ((Dictionary<string, string>)Last()["contents"])["en"]);
                // Due at 15:00 tomorrow, the reminder keeps that time; due at 03:00 tomorrow, it
                // falls in the night and moves to 10:00 the same day. The local time is converted
                // to UTC, with 3 seconds allowed for the time between creating the timer and
                // scheduling.
                var expected = due.Hour == 3 ? tomorrow.AddHours(10) : due;
                Assert.That(SendAfterUtc(Last()), Is.EqualTo(expected.ToUniversalTime()).Within(TimeSpan.FromSeconds(3)));
            }
        }

        [Test]
        public void ANewReminderCancelsTheLastOneAndTheFailedCancelKeepsTheNewOne()
        {
            // Config data is loaded so task 2 exists; activating it posts a task reminder with the
            // task name filled in and starts the cancel of the return reminder.
            LoadConfigData();
            OneSignalManager.main.Init();
            Step();
            var returnReminder = OneSignal.PostedNotifications.Last().Id;

            new TasksController(DataManager.Data).ActivateTask("2");

            Assert.AreEqual("New task: Paint the cafe", ((Dictionary<string, string>)Last()["contents"])["en"]);
            var taskReminder = OneSignal.PostedNotifications.Last().Id;
            Assert.AreNotEqual(returnReminder, taskReminder);
            // The cancel goes to OneSignal's server, which is not on this machine.
            StepUntil(() => logs.Any(l => l.StartsWith("Clear notification error:")), 300);
            // After the failed cancel is logged and five more steps pass, LastNotificationId still
            // holds the task reminder's id.
            Step(5);
            Assert.AreEqual(taskReminder, PlayerPrefs.GetString("LastNotificationId"));
        }
    }
}
