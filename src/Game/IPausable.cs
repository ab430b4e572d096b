/*
 * Pause and resume hooks for objects that react to the game pausing.
 */
namespace Game
{
    public interface IPausable
    {
        void OnPause();

        void OnResume();
    }
}
