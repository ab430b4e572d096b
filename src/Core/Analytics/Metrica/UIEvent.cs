/*
 * Provides two fixed screen-name strings as read-only static properties, returned unchanged on
 * every read.
 */
using Game.Profiles;
using UnityEngine;

namespace Core.Analytics.Metrica
{
    public static class UIEvent
    {
        public static string noneScreen { get { return "None"; } }
        public static string minimized { get { return "minimized"; } }
    }
}
