/*
 * A reward is either currency or a booster.
 */
namespace Game.Rewards
{
    public enum RewardType
    {
        Currency,
        Booster
    }
}
