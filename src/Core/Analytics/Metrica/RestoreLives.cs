/*
 * Provides two fixed string values as read-only static properties.
 */
namespace Core.Analytics.Metrica
{
    public static class RestoreLives
    {
        public static string video { get { return "byvideo"; } }
        public static string gems { get { return "bygems"; } }
    }
}
