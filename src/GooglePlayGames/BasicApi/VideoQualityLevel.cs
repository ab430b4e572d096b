namespace GooglePlayGames.BasicApi {
    /// <summary>
    /// Unknown is -1, and the quality levels start at 0.
    /// </summary>
    public enum VideoQualityLevel {
        Unknown = -1,
        SD = 0, // Standard Definition (SD) quality : 640x480
        HD = 1, // High Definition (HD) quality : 1280x720
        XHD = 2, // Extra High Definition (XHD) quality : 1920x1080
        FullHD = 3, // Full 4K Ultra High Definition (UHD) quality : 3840x2160
    }
}
