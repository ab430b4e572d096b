/*
 * Provides four fixed short string values as read-only static properties, each returning the same
 * literal on every read.
 */
using System;

namespace Core.Analytics.Metrica
{
    public static class VideoReward
    {
        public static String dailyBonus { get { return "dg"; } }
        public static String lvlWinDoubleCoins { get { return "dc"; } }
        public static String restoreLife { get { return "lifes"; } }
        public static String freeCoins { get { return "fc"; } }
    }
}
