/*
 * Input handler initialized with the interactive object it serves.
 */
namespace Game.Kitchen.Input
{
    public interface IINputHandler
    {
        void Init (IInteractiveObject interactive);
    }
}
