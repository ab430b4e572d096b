/*
 * Exposes three fixed string values as read-only static properties, each returning the same
 * literal on every read.
 */
using System;

namespace Core.Analytics.Metrica
{
    public static class BoosterGet
    {
        public static String dailyBonus { get { return "daily_revard"; } }
        public static String buy { get { return "buy"; } }
        public static String level { get { return "level"; } }
    }
}
