/*
 * Builds daily bonus rewards from config data. DailyBonusRewardsFabric picks a currency or booster
 * reward from the data's type and doubles the amount on request. Each reward also tells the
 * flying-icon effect which icon to show. DDailyBonus is the per-day config entry whose reward list
 * feeds the factory.
 */
using Core.Analytics.Metrica;
using Game.Profiles;
using Game.Rewards;
using System;
using UI.UIEffects;
using UnityEngine;

namespace Game.DailyBonus
{
    public static class DailyBonusRewardsFabric
    {
        public static IDailyBonusReward Create(DReward rewardData, bool isDoubleReward)
        {
            // Doubling happens before the type switch, so an amount of 50 becomes 100 for either
            // reward kind.
            int amount = isDoubleReward ? rewardData.amount * 2 : rewardData.amount;
            switch (rewardData.type)
            {
                case RewardType.Currency:
                    return new CurrencyDailyBonusReward(rewardData.subType, amount);
                case RewardType.Booster:
                    return new BoosterDailyBonusReward(rewardData.subType, amount);
                // Any other reward type logs a warning and yields null.
                default:
                    Debug.LogWarningFormat("There is no registrated type '{0}' for daily bonus rewards.", rewardData.type);
                    return null;
            }
        }
    }


    public class CurrencyDailyBonusReward : CurrencyReward, IDailyBonusReward
    {
        public CurrencyDailyBonusReward(string type, int amount) : base(type, amount)
        {
        }

        public FlyingTweenFabric.RewardType typeForFly
        {
            get
            {
                // Gems fly as gems, and every other currency flies as coins.
                switch (currencyType)
                {
                    case Currency.Gem:
                        return FlyingTweenFabric.RewardType.Gems;
                    default:
                        return FlyingTweenFabric.RewardType.Coins;
                }
            }
        }
    }


    public class BoosterDailyBonusReward : BoosterReward, IDailyBonusReward
    {
        public BoosterDailyBonusReward(string boosterType, int amount) : base(boosterType, amount)
        {
        }

        public FlyingTweenFabric.RewardType typeForFly
        {
            get
            {
                return FlyingTweenFabric.RewardType.Boosters;
            }
        }

        /// <summary>
        /// Grants the booster through the base class, then reports it to analytics as a daily-bonus
        /// gain.
        /// </summary>
        public override void Take(string reason)
        {
            base.Take(reason);
            MetricaAnalyticsManager.main.SendBoosterGetEvent(boosterType, amount, BoosterGet.dailyBonus);
        }
    }


    [Serializable]
    [Core.Data.JsonConfig("DDailyBonus", false)]
    public class DDailyBonus : GameKit.Data.IDataObject
    {
        [Newtonsoft.Json.JsonIgnore]
        public string UniqueID
        {
            get
            {
                // Day 3 gives "DailyBonus3". The ID is built from Day and left out of JSON.
                return "DailyBonus" + day;
            }
        }

        [Newtonsoft.Json.JsonProperty("Day")]
        public int day { get; private set; }

        [Newtonsoft.Json.JsonProperty("Reward")]
        public System.Collections.Generic.List<Game.Rewards.DReward> reward;
    }
}
