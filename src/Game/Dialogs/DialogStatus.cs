/*
 * A dialog status is either Fake or Real.
 */
namespace Game.Dialogs
{
    public enum DialogStatus
    {
        Fake,
        Real
    }
}
