/*
 * Serves as the single sink for analytics events: each Send method builds a dictionary, usually
 * nested under "lvl" plus the current level id, and passes it to ReportEvent. ReportEvent drops
 * events in Dev builds, sends at once when AppMetrica is activated, and otherwise queues them on a
 * MetricaWaitObject that runs them once IsActivated is true. Sending adds a fresh GUID request id
 * and the device id, serializes the payload to JSON for a server copy made by
 * CustomSendEventHelper, and reports the same dictionary to AppMetrica. The static instance also
 * owns the level, input-field and loading senders.
 */
using Newtonsoft.Json;
using System.Collections.Generic;
using System;
using UnityEngine;
using Game.Profiles;
using Game.Boosters;
using Game.Rewards;
using System.Text;
using Core.AssetsManager;

namespace Core.Analytics.Metrica
{
    public class MetricaAnalyticsManager
    {
        /// <summary>
        /// Assigned once by the static constructor, so it is ready on first access to the type.
        /// </summary>
        public static MetricaAnalyticsManager main { get; private set; }
        public bool IsActivated { get; private set; }
        public LevelAnalyticsSender levelAnalyticsSender { get; private set; }
        public InputFieldAnalyticsSender inputFieldAnalyticsSender { get; private set; }
        public LoadingAnalyticsSender loadingAnalyticsSender { get; private set; }

        /// <summary>
        /// Supplies the device id and the coroutine that posts each event's JSON copy.
        /// </summary>
        private CustomSendEventHelper _eventDuplicator;

        private MetricaWaitObject waitObject;
        /// <summary>
        /// Created on the first event queued before activation. It waits on IsActivated, and once
        /// it destroys itself Unity's null check lets a new one be created.
        /// </summary>
        private MetricaWaitObject WaitObject
        {
            get
            {
                if (waitObject == null)
                {
                    waitObject = new GameObject().AddComponent<MetricaWaitObject>();
                    waitObject.StartWait(() => { return IsActivated; });
                }
                return waitObject;
            }
        }

        static MetricaAnalyticsManager()
        {
            main = new MetricaAnalyticsManager();
        }

        /// <summary>
        /// Reads the initialized flag once and subscribes to activation only when it is false, so
        /// IsActivated ends up true either way once AppMetrica is ready.
        /// </summary>
        private MetricaAnalyticsManager()
        {
            _eventDuplicator = new CustomSendEventHelper();
            IsActivated = AppMetrica._isInitialized;
            if (!IsActivated)
            {
                AppMetrica.Instance.OnActivation += AppMetricaOnActivation;
            }
            levelAnalyticsSender = new LevelAnalyticsSender();
            inputFieldAnalyticsSender = new InputFieldAnalyticsSender();
            loadingAnalyticsSender = new LoadingAnalyticsSender();
        }

        private void AppMetricaOnActivation(YandexAppMetricaConfig config)
        {
            IsActivated = true;
        }

        /// <summary>
        /// Dev builds return before both sending and queueing, so they never report. A queued event
        /// keeps a reference to the caller's dictionary until it runs.
        /// </summary>
        public void ReportEvent(string eventName, Dictionary<string, object> subEvent)
        {
            if (Game.VersionChecker.BuildVersionAndType.CurrentBuildType == Core.BuildType.Dev)
            {
                return;
            }
            if (IsActivated)
            {
                AppSendEvent(eventName, subEvent);
                return;
            }
            WaitObject.AddAction(() => {
                AppSendEvent(eventName, subEvent);
            });
        }

        /// <summary>
        /// Mutates the caller's dictionary: Dictionary.Add throws if it already holds
        /// "X-Request-Id" or "X-Device-Id", so each dictionary can be sent only once.
        /// </summary>
        private void AppSendEvent(string eventName, Dictionary<string, object> subEvent)
        {
            string eventId = Guid.NewGuid().ToString();
            subEvent.Add("X-Request-Id", eventId);
            subEvent.Add("X-Device-Id", _eventDuplicator.DeviceId);
            // Serialization happens after both ids are added, so the server copy and the
            // AppMetrica event carry the same request id.
            var json = JsonConvert.SerializeObject(subEvent);
            Debug.Log(json);
            // The copy runs as a coroutine hosted on the AssetBundleDownloader singleton, so it
            // lives only while that object stays active.
            Singleton<AssetBundleDownloader>.main.StartCoroutine(_eventDuplicator.DuplicateToServer(eventName, json, eventId));
            AppMetrica.Instance.ReportEvent(eventName, subEvent);
        }

        #region TutorialAnalytics

        /// <summary>
        /// The inner key joins block and step, for example block "intro" and step 3 give
        /// "intro.step3", nested under the current level key.
        /// </summary>
        private void SendTutorialEvent(string tutorialBlockId, int tutorialStep, object tutorialParameters)
        {
            Dictionary<string, object> values = new Dictionary<string, object>();
            values.Add(string.Format("{0}.step{1}", tutorialBlockId, tutorialStep), tutorialParameters);
            Dictionary<string, object> subEvent = new Dictionary<string, object>();
            subEvent.Add(string.Format("lvl{0}", Profile.main.CurrentLevelInfo.CurrentLevelId), values);
            ReportEvent("tutorialCore", subEvent);
        }

        public void SendTutorialStartEvent(string tutorialBlockId, int tutorialStep)
        {
            List<object> startValues = new List<object>();
            startValues.Add("start");
            SendTutorialEvent(tutorialBlockId, tutorialStep, startValues);
        }

        /// <summary>
        /// Sends ["finish", {...}], where the dictionary holds the tap count plus threshold flags:
        /// 7 taps adds only "5Taps", and 12 taps adds both "5Taps" and "10Taps".
        /// </summary>
        public void SendTutorialFinishEvent(string tutorialBlockId, int tutorialStep, int tapsCount)
        {
            List<object> values = new List<object>();
            Dictionary<string, object> paramsValues = new Dictionary<string, object>();
            paramsValues.Add("Taps", tapsCount);
            if(tapsCount >= 5)
            {
                paramsValues.Add("5Taps", "Yes");
            }
            if (tapsCount >= 10)
            {
                paramsValues.Add("10Taps", "Yes");
            }
            values.Add("finish");
            values.Add(paramsValues);
            SendTutorialEvent(tutorialBlockId, tutorialStep, values);
        }

        #endregion
        #region UIAnalytics

        public void SendUIEvent(string previousScreen, string currentScreen, ScreenChangeReason reason, string nameOfElement)
        {
            // Unlike the other level-keyed senders here, this method returns early when there is
            // no profile.
            if (Profile.main == null)
            {
                return;
            }

            Dictionary<string, object> values = new Dictionary<string, object>()
            {
                { "prev", previousScreen },
                { "screen", currentScreen },
                { "reason", reason.ToString() },
                { "name", nameOfElement},
                { "attemp", AnalyticsData.main.numberOfTries + 1 }
            };

            Dictionary<string, object> subEvent = new Dictionary<string, object>()
            {
                { string.Format("lvl{0}", Profile.main.CurrentLevelInfo.CurrentLevelId), values }
            };
            LogAnalyticsParameters("ui", string.Format("lvl{0}", Profile.main.CurrentLevelInfo.CurrentLevelId), values);
            ReportEvent("ui", subEvent);
        }

        #endregion
        #region DialogAnalytics

        public void SendDialogEvent(string dialogId)
        {
            Dictionary<string, object> values = new Dictionary<string, object>();
            values.Add("iddialog", dialogId);
            Dictionary<string, object> subEvent = new Dictionary<string, object>();
            subEvent.Add(string.Format("lvl{0}", Profile.main.CurrentLevelInfo.CurrentLevelId), values);
            ReportEvent("dialog", subEvent);
        }

        #endregion
        #region QuestAnalytics

        public void SendQuestGetEvent(string questId)
        {
            SendQuestEvent(questId, "get");
        }

        public void SendQuestDoneEvent(string questId)
        {
            SendQuestEvent(questId, "done");
        }

        private void SendQuestEvent(string questId, string questState)
        {
            Dictionary<string, object> values = new Dictionary<string, object>();
            values.Add("namequest", questState);
            values.Add("idquest", questId);
            Dictionary<string, object> subEvent = new Dictionary<string, object>();
            subEvent.Add(string.Format("lvl{0}", Profile.main.CurrentLevelInfo.CurrentLevelId), values);
            ReportEvent("quest", subEvent);
        }

        #endregion
        #region UpgradeAnalytics

        /// <summary>
        /// The previous balance is rebuilt by adding the gold price back to the current coins, for
        /// example 300 now and a price of 200 give 500. This assumes the price was already
        /// deducted. A gem price of 0 or less is reported as "none".
        /// </summary>
        public void SendUpgradeEvent(string upgradeId, int goldPrice, int gemsPrice)
        {
            Dictionary<string, object> values = new Dictionary<string, object>();
            values.Add("name", upgradeId);
            values.Add("balansprev", UserResources.main.totalCoins + goldPrice);
            values.Add("balanceaft", UserResources.main.totalCoins);
            values.Add("gemsuse", gemsPrice > 0 ? gemsPrice.ToString() : "none");
            Dictionary<string, object> subEvent = new Dictionary<string, object>();
            subEvent.Add(string.Format("lvl{0}", Profile.main.CurrentLevelInfo.CurrentLevelId), values);
            ReportEvent("upgradekitchen", subEvent);
        }

        #endregion
        #region VideoAnalytics

        public void SendVideoWatchedEvent(string videoRewardType)
        {
            Dictionary<string, object> values = new Dictionary<string, object>();
            values.Add("type", videoRewardType);
            values.Add("attemp", AnalyticsData.main.numberOfTries + 1);
            Dictionary<string, object> subEvent = new Dictionary<string, object>();
            subEvent.Add(string.Format("lvl{0}", Profile.main.CurrentLevelInfo.CurrentLevelId), values);
            ReportEvent("videoads", subEvent);
        }

        #endregion
        #region InappAnalytics

        /// <summary>
        /// The purchase id goes into the field matching the currency and the other field gets
        /// "none". A currency that is neither Coins nor Gem gives "none" in both, and a null
        /// transaction id is reported as "none".
        /// </summary>
        public void SendBuyInappEvent(Currency inappType, string inappId, string transactionId, string localCurrency)
        {
            Dictionary<string, object> values = new Dictionary<string, object>();
            values.Add("buy_coin", inappType == Currency.Coins ? inappId : "none");
            values.Add("buy_gem", inappType == Currency.Gem ? inappId : "none");
            values.Add("id_purchase", transactionId ?? "none");
            values.Add("currency", localCurrency);
            values.Add("attemp", AnalyticsData.main.numberOfTries + 1);
            Dictionary<string, object> subEvent = new Dictionary<string, object>();
            subEvent.Add(string.Format("lvl{0}", Profile.main.CurrentLevelInfo.CurrentLevelId), values);
            ReportEvent("iap", subEvent);
        }

        #endregion
        #region BoosterAnalytics

        public void SendBoosterGetEvent(Booster boosterType, int amount, string reason)
        {
            Dictionary<string, object> values = new Dictionary<string, object>();
            values.Add("name", AnalyticsBoostersStrings.GetString(boosterType));
            values.Add("quantity", amount);
            values.Add("reason", reason);
            // The booster balance is formatted to exactly two characters by AddNullsBeforeNumber.
            values.Add("balance", AddNullsBeforeNumber(Profile.main.GetTotalBoostersOf(boosterType), 2));
            values.Add("attemp", AnalyticsData.main.numberOfTries + 1);
            Dictionary<string, object> subEvent = new Dictionary<string, object>();
            subEvent.Add(string.Format("lvl{0}", Profile.main.CurrentLevelInfo.CurrentLevelId), values);
            ReportEvent("booster", subEvent);
        }

        #endregion
        #region RateUsAnalytics

        public void SendRateUsIsShownEvent()
        {
            List<object> values = new List<object>();
            values.Add("Show");
            Dictionary<string, object> subEvent = new Dictionary<string, object>();
            subEvent.Add(string.Format("lvl{0}", Profile.main.CurrentLevelInfo.CurrentLevelId), values);
            ReportEvent("rateUs", subEvent);
        }

        /// <summary>
        /// Ratings of 4 and above are reported under "Stars4-5", and anything lower, including 0 or
        /// negative values, under "Stars1-2-3".
        /// </summary>
        public void SendRateUsStarsEvent(int stars)
        {
            Dictionary<string, object> values = new Dictionary<string, object>();
            if (stars >= 4)
            {
                values.Add("Stars4-5", stars);
            }
            else
            {
                values.Add("Stars1-2-3", stars);
            }
            Dictionary<string, object> subEvent = new Dictionary<string, object>();
            subEvent.Add(string.Format("lvl{0}", Profile.main.CurrentLevelInfo.CurrentLevelId), values);
            ReportEvent("rateUs", subEvent);
        }

        public void SendRateUsClosedEvent()
        {
            List<object> values = new List<object>();
            values.Add("Close");
            Dictionary<string, object> subEvent = new Dictionary<string, object>();
            subEvent.Add(string.Format("lvl{0}", Profile.main.CurrentLevelInfo.CurrentLevelId), values);
            ReportEvent("rateUs", subEvent);
        }

        #endregion
        #region DailyBonusAnalytics

        public void SendDailyBonusEvent(List<DReward> rewards)
        {
            Dictionary<string, object> values = new Dictionary<string, object>();
            values.Add("reward", GetDailyBonusRewardsString(rewards));
            Dictionary<string, object> subEvent = new Dictionary<string, object>();
            subEvent.Add(string.Format("lvl{0}", Profile.main.CurrentLevelInfo.CurrentLevelId), values);
            ReportEvent("dailyGift", subEvent);
        }

        /// <summary>
        /// Joins one string per reward with commas. Rewards that are neither currency nor booster
        /// give empty pieces, so three rewards with an unknown middle type produce "a,,b".
        /// </summary>
        private string GetDailyBonusRewardsString(List<DReward> rewards)
        {
            string[] strings = new string[rewards.Count];
            for (int i = 0; i < strings.Length; i++)
            {
                strings[i] = GetDailyRewardString(rewards[i]);
            }
            return string.Join(",", strings);
        }

        private string GetDailyRewardString(DReward reward)
        {
            switch (reward.type)
            {
                case RewardType.Currency:
                    return reward.subType + "_" + reward.amount;
                case RewardType.Booster:
                    return GetBoosterDailyBonusString(reward.subType, reward.amount);
                default:
                    return string.Empty;
            }
        }

        private string GetBoosterDailyBonusString(string boosterType, int amount)
        {
            // The parse ignores case but throws ArgumentException when subType names no Booster,
            // so the whole daily-bonus event is then not reported.
            return AnalyticsBoostersStrings.GetString((Booster)Enum.Parse(typeof(Booster), boosterType, true)) + "_" + amount;
        }

        #endregion
        #region RestoreLivesAnalytics

        public void SendRestoreLivesEvent(string eventType)
        {
            Dictionary<string, object> values = new Dictionary<string, object>();
            values.Add("restore", eventType);
            Dictionary<string, object> subEvent = new Dictionary<string, object>();
            subEvent.Add(string.Format("lvl{0}", Profile.main.CurrentLevelInfo.CurrentLevelId), values);
            ReportEvent("lives", subEvent);
        }

        #endregion
        #region GetGemsAndSpendAnalytics

        public void SendGetGemsEvent(int amount, string reason)
        {
            SendGemsEvent("plus", amount, reason);
        }

        public void SendSpendGemsEvent(int amount, string reason)
        {
            SendGemsEvent("minus", amount, reason);
        }

        /// <summary>
        /// The event type itself is the key, "plus" or "minus", holding the amount. The gem balance
        /// is read at call time.
        /// </summary>
        private void SendGemsEvent(string eventType, int amount, string reason)
        {
            Dictionary<string, object> values = new Dictionary<string, object>();
            values.Add(eventType, amount);
            values.Add("reason", reason);
            values.Add("balance", UserResources.main.totalGems);
            Dictionary<string, object> subEvent = new Dictionary<string, object>();
            subEvent.Add(string.Format("lvl{0}", Profile.main.CurrentLevelInfo.CurrentLevelId), values);
            ReportEvent("gems", subEvent);
        }

        #endregion
        #region Helpers

        /// <summary>
        /// Pads shorter numbers with leading zeros and replaces longer ones with all nines: with a
        /// width of 2, 7 gives "07", 42 stays "42" and 135 gives "99". A "-5" already fills the
        /// width and stays unchanged.
        /// </summary>
        private string AddNullsBeforeNumber(int number, int symbolsCount)
        {
            StringBuilder sb = new StringBuilder(number.ToString());
            if (sb.Length > symbolsCount)
            {
                sb = new StringBuilder();
                while (sb.Length < symbolsCount)
                {
                    sb.Append("9");
                }
            }         
            else
            {
                while (sb.Length < symbolsCount)
                {
                    sb.Insert(0, "0");
                }
            }
            return sb.ToString();
        }

        #endregion
        #region TestsAnalytics

        private void LogAnalyticsParameters(string eventName, string subEventName, Dictionary<string, object> parameters)
        {
        }

        #endregion

        /// <summary>
        /// Uses the test id as the event name with a flat one-key payload, not nested under a level
        /// key.
        /// </summary>
        public void SendTestEvent(string testId, string paramId, int i)
        {
            Dictionary<string, object> values = new Dictionary<string, object>();
            values.Add(paramId, i);
            ReportEvent(testId, values);
        }

        /// <summary>
        /// Sends a flat payload under the event name "log", not nested under a level key.
        /// </summary>
        public void SendIAPEvent(string stepName)
        {
            Dictionary<string, object> values = new Dictionary<string, object>();
            values.Add("iap", stepName);
            ReportEvent("log", values);
        }
    }
}
