/*
 * Taken by IClientImpl.SetGravityForPopups; values are explicit hex constants.
 */
namespace GooglePlayGames.BasicApi {
    public enum Gravity {
        TOP = 0x30,
        BOTTOM = 0x50,
        LEFT = 0x3,
        RIGHT = 0x5,
        CENTER_HORIZONTAL = 0x01,
    };
}
