/*
 * Turns booster enum values into the text labels sent with analytics events, either one at a time
 * or as a comma-joined summary of the level boosters.
 */
using Game.Boosters;
using System.Collections.Generic;

namespace Core.Analytics.Metrica
{
    public static class AnalyticsBoostersStrings
    {
        /// <summary>
        /// Any booster not listed returns null, so callers building event parameters may receive a
        /// null value.
        /// </summary>
        public static string GetString(Booster boosterType)
        {
            switch (boosterType)
            {
                case Booster.NeatCooking:
                    return "neat_cooking";        
                case Booster.JazzBand:
                    return  "jazz_band";              
                case Booster.MasterChef:
                    return "master_chef";
                case Booster.MoreTime:
                    return "+30 seconds";
                case Booster.MoreVisitors:
                    return "+3 visitors";
                case Booster.SecondChance:
                    return "second_chance";
                default:
                    return null;
            }
        }

        /// <summary>
        /// Only NeatCooking, JazzBand and MasterChef are reported, always in that order whatever
        /// the list order. For example, [MasterChef, MoreTime, NeatCooking] gives
        /// "neat_cooking,master_chef". A list with none of the three gives "none".
        /// </summary>
        public static string GetString(List<Booster> boosters)
        {
            List<string> boostersList = new List<string>(); 
            if(boosters.Contains(Booster.NeatCooking))
            {
                boostersList.Add(GetString(Booster.NeatCooking));
            }
            if (boosters.Contains(Booster.JazzBand))
            {
                boostersList.Add(GetString(Booster.JazzBand));
            }
            if (boosters.Contains(Booster.MasterChef))
            {
                boostersList.Add(GetString(Booster.MasterChef));
            }
            if(boostersList.Count > 0)
            {
                return string.Join(",", boostersList.ToArray());
            }
            return "none";
        }
    }
}
