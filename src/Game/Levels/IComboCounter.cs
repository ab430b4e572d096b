/*
 * Combo counting with start, stop and the total reward earned.
 */
namespace Game.Levels
{
    public interface IComboCounter
    {
        int totalReward { get; }
        void Start();
        void Stop();
    }
}
