/*
 * Maps reward data to a concrete reward: currency and booster kinds get their classes built from
 * subtype and amount, and any other kind logs a warning and returns null.
 */
using UnityEngine;

namespace Game.Rewards
{
    public static class RewardsFabric
    {
        public static IReward Create(DReward rewardData)
        {
            switch (rewardData.type)
            {
                case RewardType.Currency:
                    return new CurrencyReward(rewardData.subType, rewardData.amount);
                case RewardType.Booster:
                    return new BoosterReward(rewardData.subType, rewardData.amount);
            }
            Debug.LogWarningFormat("There is no registrated type '{0}' for task rewards.", rewardData.type);
            return null;
        }
    }
}
