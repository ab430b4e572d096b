/*
 * A reward taken with a string reason.
 */
namespace Game.Rewards
{
    public interface IReward
    {
        void Take(string reason);
    }
}
