namespace GooglePlayGames.BasicApi {
    using UnityEngine;

    /// <summary>
    /// Unknown is -1, so 0 is the File mode.
    /// </summary>
    public enum VideoCaptureMode {
        Unknown = -1,
        File = 0, // FILE capture mode , the video is written to a file .
        Stream = 1, // STREAM capture mode , the video is sent via RTMP to the server .
    }
}
