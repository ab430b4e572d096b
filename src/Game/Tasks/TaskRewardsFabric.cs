/*
 * Maps reward data to a task reward: missing data gives a NoneTaskReward, Currency gives a
 * CurrencyTaskReward with subType as the currency type, and any other type logs a warning and
 * returns null.
 */
using Game.Rewards;
using Game.Tasks.Data;
using UnityEngine;

namespace Game.Tasks {
  public static class TaskRewardsFabric {
    public static ITaskReward Create(DReward rewardData) {
      if (rewardData == null) {
        return new NoneTaskReward();
      }
      switch (rewardData.type) {
        case RewardType.Currency:
          return new CurrencyTaskReward(rewardData.subType, rewardData.amount);
      }

      Debug.LogWarningFormat("There is no registrated type '{0}' for task rewards.", rewardData.type);
      return null;
    }
  }
}
