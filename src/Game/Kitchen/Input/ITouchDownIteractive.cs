/*
 * Interactive object that reacts to a touch going down.
 */
namespace Game.Kitchen.Input
{
    public interface ITouchDownIteractive : IInteractiveObject
    {
        void HandleDown();
    }
}
