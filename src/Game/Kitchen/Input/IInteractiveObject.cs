namespace Game.Kitchen.Input
{
    /// <summary>
    /// Marks an object that takes taps; ITochUpIteractive and ITouchDownIteractive say how.
    /// </summary>
    public interface IInteractiveObject
    {
    }
}
