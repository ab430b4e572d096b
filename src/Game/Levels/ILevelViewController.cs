/*
 * Controller the level view calls to pause the level.
 */
namespace Game.Levels
{
    public interface ILevelViewController
    {
        void Pause ();
    }
}
