/*
 * Builds level-lifecycle analytics payloads and hands each one to
 * MetricaAnalyticsManager.main.ReportEvent under an event name for the phase: "lvlstart",
 * "lvlcontinue", "lvlfail" or "lvlwin". Every payload is a dictionary of values nested under one
 * level key, so the outer key names the level and the event name names the phase. Most values come
 * from the MetricaLevelData passed in. Others are read from AnalyticsData.main, Profile.main,
 * UserResources.main and the game state at the moment of the call, so the reported figures depend
 * on when the caller sends relative to changes in those objects.
 */
using System.Collections.Generic;
using Core.Analytics.Metrica.Data;
using Game.Boosters;
using Game.Profiles;
using UnityEngine;

namespace Core.Analytics.Metrica
{
    public class LevelAnalyticsSender
    {
        /// <summary>
        /// Reports the level start with the goal type, the boosters active right now, the attempt
        /// number, the lives count and the upgrades.
        /// </summary>
        public void SendStartLevelEvent(MetricaLevelData levelData)
        {
            Dictionary<string, object> values = new Dictionary<string, object>();
            values.Add("type", levelData.goalConditionString);
            values.Add("boosters", GetUsedBoostersString());
            // The attempt is the stored try count plus one, so a stored count of 0 is reported as
            // attempt 1; every event in this class follows the same rule.
            values.Add("attemp", AnalyticsData.main.numberOfTries + 1);
            // Reports lives as totalAttempts unchanged, as the win event does, whereas the fail
            // event reports totalAttempts + 1.
            values.Add("lives", Profile.main.totalAttempts);
            values.Add("upgrade", levelData.upgradesString);
            Dictionary<string, object> subEvent = new Dictionary<string, object>();
            // A fresh outer dictionary is needed on every call, because ReportEvent later adds
            // request and device id keys to it, and Dictionary.Add would throw on a reused one.
            subEvent.Add(levelData.levelString, values);
            MetricaAnalyticsManager.main.ReportEvent("lvlstart", subEvent);
        }

        /// <summary>
        /// Walks every Booster enum value in value order and keeps only those whose active-status
        /// check passes at call time, then formats the kept list through AnalyticsBoostersStrings.
        /// </summary>
        public string GetUsedBoostersString()
        {
            List<Booster> boosters = new List<Booster>();
            foreach (Booster booster in Booster.GetValues(typeof(Booster)))
            {
                if (Singleton<Game.GameState>.main.BoosterActiveStatus.Check(booster))
                {
                    boosters.Add(booster);
                }
            }
            return AnalyticsBoostersStrings.GetString(boosters);
        }

        /// <summary>
        /// Shares the "lvlstart" event name with SendStartLevelEvent but sends a different shape: a
        /// one-item list instead of a value dictionary. It takes its key from the profile's current
        /// level id rather than from MetricaLevelData.
        /// </summary>
        public void SendLevelLoadedEvent()
        {
            List<object> loadingOkParams = new List<object>();
            loadingOkParams.Add("loadingOk");
            Debug.Log("Send level loaded");
            Dictionary<string, object> subEvent = new Dictionary<string, object>();
            subEvent.Add(string.Format("lvl{0}", Profile.main.CurrentLevelInfo.CurrentLevelId), loadingOkParams);
            MetricaAnalyticsManager.main.ReportEvent("lvlstart", subEvent);
        }

        /// <summary>
        /// Reports a level continuation with the continue booster's type and bought amount, the
        /// goal target, the progress reached and the attempt number.
        /// </summary>
        public void SendContinueLevelEvent(MetricaLevelData levelData)
        {
            Dictionary<string, object> values = new Dictionary<string, object>();
            values.Add("type", levelData.goalConditionString);
            values.Add("upgrade", levelData.upgradesString);
            values.Add("boostertype", levelData.continueBoosterData.type);
            values.Add("boosterbuy", levelData.continueBoosterData.amountBought);
            values.Add("goal", levelData.goalParameter);
            values.Add("step", levelData.currentGoalParameter);
            values.Add("attemp", AnalyticsData.main.numberOfTries + 1);
            values.Add("OrderFails", levelData.usefulTouchesCount);

            Dictionary<string, object> subEvent = new Dictionary<string, object>();
            subEvent.Add(levelData.levelString, values);
            MetricaAnalyticsManager.main.ReportEvent("lvlcontinue", subEvent);
        }

        /// <summary>
        /// Reports a failed level with a full end-of-level snapshot: goal and progress, time, fail
        /// reason, combo, dishes, tips and booster purchases, plus wallet totals read at call time.
        /// </summary>
        public void SendFailLevelEvent(MetricaLevelData levelData)
        {
            Dictionary<string, object> values = new Dictionary<string, object>();
            values.Add("type", levelData.goalConditionString);
            values.Add("use", levelData.continueBoosterData.boosterUsedString);
            values.Add("upgrade", levelData.upgradesString);
            values.Add("goal", levelData.goalParameter);
            values.Add("boosters", levelData.GetAllBoostersStringWithAmount());
            values.Add("step", levelData.currentGoalParameter);
            values.Add("time", levelData.timeOfLevel);
            values.Add("reason", levelData.reasonOfFail);
            values.Add("attemp", AnalyticsData.main.numberOfTries + 1);
            values.Add("average", levelData.averageWaitingTime);
            values.Add("visitors", levelData.visitorsAmount);
            values.Add("combo", levelData.comboData.comboLevelsString);
            values.Add("combototal", levelData.comboData.coins);
            values.Add("dishesfull", levelData.dishesData.totalDishes);
            values.Add("dishesdone", levelData.dishesData.givenAmount);
            values.Add("dishesfail", levelData.dishesData.failedAmount);
            values.Add("tips", levelData.tips);
            values.Add("stars", UserResources.main.totalStars);
            // The coin balance is reported as stored, while the win event adds this level's
            // coinsEarned to it.
            values.Add("coins", UserResources.main.totalCoins);
            values.Add("boosterbuy", levelData.boostersData.GetBoughtOnLevelBoostersString());
            values.Add("boosterbuybefore", levelData.boostersData.GetBoughtBeforeLevelBoostersString());
            values.Add("restorelifes", AnalyticsData.main.restoreLifesAmount);
            values.Add("gems", UserResources.main.totalGems);
            // Lives are reported one higher than the stored totalAttempts, for example a stored 2
            // is sent as 3.
            values.Add("lives", Profile.main.totalAttempts + 1);
            values.Add("OrderFails", levelData.usefulTouchesCount);

            Dictionary<string, object> subEvent = new Dictionary<string, object>();
            subEvent.Add(levelData.levelString, values);
            MetricaAnalyticsManager.main.ReportEvent("lvlfail", subEvent);
        }

        /// <summary>
        /// Reports a won level with the same snapshot fields as the fail event, minus progress and
        /// fail reason, plus coins earned and coins from video.
        /// </summary>
        public void SendWinLevelEvent(MetricaLevelData levelData)
        {
            Dictionary<string, object> values = new Dictionary<string, object>();
            values.Add("type", levelData.goalConditionString);
            values.Add("use", levelData.continueBoosterData.boosterUsedString);
            values.Add("upgrade", levelData.upgradesString);
            values.Add("goal", levelData.goalParameter);
            values.Add("time", levelData.timeOfLevel);
            values.Add("boosters", levelData.GetAllBoostersStringWithAmount());
            values.Add("coinsearned", levelData.coinsEarned);
            values.Add("attemp", AnalyticsData.main.numberOfTries + 1);
            values.Add("average", levelData.averageWaitingTime);
            values.Add("visitors", levelData.visitorsAmount);
            values.Add("combo", levelData.comboData.comboLevelsString);
            values.Add("combototal", levelData.comboData.coins);
            values.Add("dishesfull", levelData.dishesData.totalDishes);
            values.Add("dishesdone", levelData.dishesData.givenAmount);
            values.Add("dishesfail", levelData.dishesData.failedAmount);
            values.Add("tips", levelData.tips);
            values.Add("stars", UserResources.main.totalStars);            
            // The reported balance is totalCoins plus this level's coinsEarned, for example 500
            // and 120 give 620. The figure therefore depends on whether the earnings were credited
            // before this call.
            values.Add("coins", UserResources.main.totalCoins + levelData.coinsEarned);
            values.Add("coinsads", levelData.coinsFromVideo);
            values.Add("boosterbuy", levelData.boostersData.GetBoughtOnLevelBoostersString());
            values.Add("boosterbuybefore", levelData.boostersData.GetBoughtBeforeLevelBoostersString());
            values.Add("restorelifes", AnalyticsData.main.restoreLifesAmount);
            values.Add("gems", UserResources.main.totalGems);
            values.Add("lives", Profile.main.totalAttempts);
            values.Add("OrderFails", levelData.usefulTouchesCount);


            Dictionary<string, object> subEvent = new Dictionary<string, object>();
            subEvent.Add(levelData.levelString, values);
            MetricaAnalyticsManager.main.ReportEvent("lvlwin", subEvent);
        }
    }
}
