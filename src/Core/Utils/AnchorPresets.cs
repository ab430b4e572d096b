namespace Core.Utils
{
    /// <summary>
    /// The anchor presets of the RectTransform inspector. Custom is any other anchoring.
    /// </summary>
    public enum AnchorPresets
    {
        TopLeft,
        TopCenter,
        TopRight,

        MiddleLeft,
        MiddleCenter,
        MiddleRight,

        BottomLeft,
        BottomCenter,
        BottomRight,

        VertStretchLeft,
        VertStretchCenter,
        VertStretchRight,

        HorStretchTop,
        HorStretchMiddle,
        HorStretchBottom,

        StretchAll,

        Custom
    }
}
