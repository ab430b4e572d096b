/*
 * Daily bonus reward: an IReward that also reports a FlyingTweenFabric RewardType.
 */
using Game.Rewards;
using static UI.UIEffects.FlyingTweenFabric;

namespace Game.DailyBonus
{
    public interface IDailyBonusReward : IReward
    {
        UI.UIEffects.FlyingTweenFabric.RewardType typeForFly { get; }
    }
}
