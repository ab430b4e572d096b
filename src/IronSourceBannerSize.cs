using UnityEngine;

/// <summary>
/// Values start at 1, so default(IronSourceBannerSize) is 0 and matches no member.
/// </summary>
public enum IronSourceBannerSize
{
    /// <summary>
    /// Describes a banner. A banner's dimensions are 320x50 (width x height).
    /// </summary>
    BANNER = 1,
    /// <summary>
    /// Describes a larger banner. A large banner's dimensions are 320x90.
    /// </summary>
    LARGE_BANNER = 2,
    /// <summary>
    /// Describes a rectangular banner. A rectangular banner's dimensions are 320x250.
    /// </summary>
    RECTANGLE_BANNER = 3,
    /// <summary>
    /// Describes a tablet banner. A tablet banner's dimensions are 728x90.
    /// </summary>
    [System.Obsolete]
    TABLET_BANNER = 4,
    /// <summary>
    /// Describes a SMART banner. A SMART banner's dimensions are adapted to the screen size.
    /// </summary>
    SMART_BANNER = 5,
}
