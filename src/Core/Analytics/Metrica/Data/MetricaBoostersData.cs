/*
 * Builds booster strings for analytics events as comma-joined "name_value" lists named through
 * AnalyticsBoostersStrings. It also keeps a per-level tally of boosters bought, fed by
 * SetBoosterBoughtOnLevel. One list reports the active state of three fixed boosters read from
 * GameState. The other two cover every Booster enum value, with purchase counts taken from this
 * tally or from AnalyticsData.
 */
using System.Collections.Generic;
using Game;
using Game.Boosters;
using Game.Profiles;

namespace Core.Analytics.Metrica.Data
{
    public class MetricaBoostersData
    {
        private Dictionary<Booster, int> boostersBoughtOnLevel = new Dictionary<Booster, int>();

        /// <summary>
        /// The first purchase of a booster adds its entry and later ones add to it; for example,
        /// amounts 2 then 3 leave 5.
        /// </summary>
        public void SetBoosterBoughtOnLevel(Booster booster, int amount)
        {
            if (!boostersBoughtOnLevel.ContainsKey(booster))
            {
                boostersBoughtOnLevel.Add(booster, amount);
                return;
            }
            boostersBoughtOnLevel[booster] += amount;
        }

        /// <summary>
        /// The value after each name is 1 or 0 for the booster's current active state in GameState,
        /// not a count, always in the order NeatCooking, JazzBand, MasterChef.
        /// </summary>
        public string GetUsedBoostersStringWithAmount()
        {
            string[] boosterString = new string[3];
            boosterString[0] = GetStringWithAmountFor(Booster.NeatCooking);
            boosterString[1] = GetStringWithAmountFor(Booster.JazzBand);
            boosterString[2] = GetStringWithAmountFor(Booster.MasterChef);
            return string.Join(",", boosterString);
        }

        private string GetStringWithAmountFor(Booster booster)
        {
            bool isBoosterActive = GameState.main.BoosterActiveStatus.Check(booster);
            string activeString = "_" + (isBoosterActive ? "1" : "0");
            return AnalyticsBoostersStrings.GetString(booster) + activeString;
        }

        /// <summary>
        /// Every enum value gets an entry, with 0 for boosters not bought on this level, so the
        /// list always has one item per Booster value.
        /// </summary>
        public string GetBoughtOnLevelBoostersString()
        {
            var boostersStrings = new List<string>();
            var boostersValues = System.Enum.GetValues(typeof(Booster));
            foreach (var currentBooster in boostersValues)
            {
                int amount = 0;
                if (boostersBoughtOnLevel.ContainsKey((Booster)currentBooster))
                {
                    amount = boostersBoughtOnLevel[(Booster)currentBooster];
                }
                boostersStrings.Add(string.Format("{0}_{1}", AnalyticsBoostersStrings.GetString((Booster)currentBooster), amount));
            }
            return string.Join(",", boostersStrings.ToArray());
        }

        /// <summary>
        /// Counts come from AnalyticsData rather than this instance's per-level tally, again with
        /// one item per Booster value.
        /// </summary>
        public string GetBoughtBeforeLevelBoostersString()
        {
            var boostersStrings = new List<string>();
            var boostersValues = System.Enum.GetValues(typeof(Booster));
            foreach (var currentBooster in boostersValues)
            {
                int boosterAmountBought = AnalyticsData.main.GetBoosterAmountBought((Booster)currentBooster);
                boostersStrings.Add(string.Format("{0}_{1}", AnalyticsBoostersStrings.GetString((Booster)currentBooster), boosterAmountBought));
            }
            return string.Join(",", boostersStrings.ToArray());
        }
    }
}
