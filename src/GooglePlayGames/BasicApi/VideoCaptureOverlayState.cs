/*
 * Video capture overlay states; Unknown is -1 and none uses 0.
 */
namespace GooglePlayGames.BasicApi {
    public enum VideoCaptureOverlayState {
        Unknown = -1,
        Shown = 1,
        Started = 2,
        Stopped = 3,
        Dismissed = 4,
    }
}
