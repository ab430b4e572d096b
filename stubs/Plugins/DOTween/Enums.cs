// DOTween stand-in: the enums and the callback delegate of DG.Tweening.
namespace DG.Tweening
{
    public delegate void TweenCallback();

    /// <summary>Ease types in the library's order (serialized fields hold the number). Unset and the ones
    /// the stand-in does not implement ease as OutQuad, the library's default.</summary>
    public enum Ease
    {
        Unset,
        Linear,
        InSine,
        OutSine,
        InOutSine,
        InQuad,
        OutQuad,
        InOutQuad,
        InCubic,
        OutCubic,
        InOutCubic,
        InQuart,
        OutQuart,
        InOutQuart,
        InQuint,
        OutQuint,
        InOutQuint,
        InExpo,
        OutExpo,
        InOutExpo,
        InCirc,
        OutCirc,
        InOutCirc,
        InElastic,
        OutElastic,
        InOutElastic,
        InBack,
        OutBack,
        InOutBack,
        InBounce,
        OutBounce,
        InOutBounce,
        Flash,
        InFlash,
        OutFlash,
        InOutFlash,
        INTERNAL_Zero,
        INTERNAL_Custom
    }

    public enum LoopType
    {
        Restart,
        Yoyo,
        Incremental
    }

    public enum PathType
    {
        Linear,
        CatmullRom
    }

    /// <summary>Only orients the target along the path in the library (with a look-at option the code
    /// never sets), so the stand-in ignores it.</summary>
    public enum PathMode
    {
        Ignore,
        Full3D,
        TopDown2D,
        Sidescroller2D
    }

    public enum RotateMode
    {
        Fast,
        FastBeyond360,
        WorldAxisAdd,
        LocalAxisAdd
    }

    /// <summary>Normal tweens advance in Update, Late ones in LateUpdate.</summary>
    public enum UpdateType
    {
        Normal,
        Late
    }
}
