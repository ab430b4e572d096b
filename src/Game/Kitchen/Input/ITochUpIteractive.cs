/*
 * Touch-up handling for double taps and simple taps; a simple tap returns bool.
 */
namespace Game.Kitchen.Input
{
    public interface ITochUpIteractive : IInteractiveObject
    {
        void HandleDoubleTap();
        bool HandleSimpleTap();
    }
}
