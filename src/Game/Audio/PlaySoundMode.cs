/*
 * Two modes: a sound either can be paused or always plays.
 */
namespace Game.Audio
{
    public enum PlaySoundMode
    {
        CanBePaused,
        PlayAlways
    }
}
