/*
 * Defines level goals. Each goal keeps its target, names the messenger events whose int payloads
 * LevelController adds up, and supplies a money counter that converts its own event into coins.
 * The factory maps the goal type to a money, likes or products goal. The likes and products goals
 * take a gold-per-unit rate from the kitchen settings and build one counter in their constructor,
 * while the money goal builds a new counter on each call. Every counter starts listening as soon
 * as it is constructed. LevelResult just holds an outcome and coin totals.
 */
using System;
using Core.Data.Levels;
using Game.Data.Levels;
using Game.Kitchen.Data;

namespace Game.Levels
{
    public abstract class LevelGoal : ILevelGoal
    {
        public int goalParameter { get; private set; }

        /// <summary>
        /// Event names whose payloads count toward goalParameter; each access builds a new array.
        /// </summary>
        public abstract string[] goalEvents { get; }

        public abstract IGoalMoneyCounter GetMoneyCounter();

        public LevelGoal(int parametr)
        {
            goalParameter = parametr;
        }

        /// <summary>
        /// Unknown goal types throw. The likes and products goals read their gold rate from the
        /// kitchen settings.
        /// </summary>
        public static LevelGoal GetLevelGoal(LevelParam<LevelGoalType> levelLevelGoal, DKitchenJson kicthenSettings)
        {
            switch (levelLevelGoal.Type)
            {
                case LevelGoalType.Money:
                    return new MoneyLevelGoal(levelLevelGoal.Parameter);
                case LevelGoalType.Likes:
                    return new LikesLevelGoal(levelLevelGoal.Parameter, kicthenSettings.GoldPerLike);
                case LevelGoalType.Products:
                    return new ProductsLevelGoal(levelLevelGoal.Parameter, kicthenSettings.GoldPerProduct);
                default:
                    throw new ArgumentOutOfRangeException();
            }
        }
    }

    public class LevelResult
    {
        public bool victory { get; private set; }
        public int earnedCoins { get; private set; }
        public int comboCoins { get; private set; }

        public LevelResult(bool victory, int earnedCoins, int comboCoins)
        {
            this.victory = victory;
            this.earnedCoins = earnedCoins;
            this.comboCoins = comboCoins;
        }
    }

    public class LikesLevelGoal : LevelGoal
    {
        private IGoalMoneyCounter _counter;
        public LikesLevelGoal(int parametr, int gold) : base(parametr)
        {
            // Creating the goal broadcasts its type right away.
            Core.Messenger.Broadcast("LIKES_GOAL");
            _counter = new MoneyCounter(gold);
        }

        public override string[] goalEvents { get { return new string[] { "VISITOR_LIKED" }; } }

        public override IGoalMoneyCounter GetMoneyCounter()
        {
            return _counter;
        }

        private class MoneyCounter : Core.MessengeHandler, IGoalMoneyCounter
        {
            private int goldMultiplier;
            public int EarnedMoney { get; private set; }

            public MoneyCounter(int goldMultiplier)
            {
                this.goldMultiplier = goldMultiplier;
                this.EarnedMoney = 0;
                this.StartCounting();
            }

            private void OnLikeReceived(int likes)
            {
                // The cast truncates. For example, 2 likes at PriceFactor 1 and a rate of 5 gives
                // 10, and 1 like at PriceFactor 1.5 and a rate of 5 gives 7.5, stored as 7.
                int amount = (int)(likes * Kitchen.Visitors.Visitor.PriceFactor * goldMultiplier);
                EarnedMoney += amount;
            }

            public void StopCounting()
            {
                Ignore<int>("VISITOR_LIKED", OnLikeReceived);
            }

            public void StartCounting()
            {
                ListenTo<int>("VISITOR_LIKED", OnLikeReceived);
            }
        }
    }

    public class MoneyLevelGoal : LevelGoal
    {
        public override string[] goalEvents { get { return new string[] { "VISITOR_PAYED", "COMBO_REWARD_PAYED" }; } }

        public override IGoalMoneyCounter GetMoneyCounter()
        {
            // Each call returns a new counter that is already listening.
            return new MoneyCounter();
        }

        public MoneyLevelGoal(int parametr) : base (parametr)
        {

        }

        private class MoneyCounter : Core.MessengeHandler, IGoalMoneyCounter
        {
            public int EarnedMoney { get; private set; }

            public MoneyCounter()
            {
                this.EarnedMoney = 0;
                this.StartCounting();
            }

            /// <summary>
            /// Payment amounts are added as they come, without any rate or PriceFactor.
            /// </summary>
            private void OnMoneyReceived(int amount)
            {
                EarnedMoney += amount;
            }

            public void StopCounting()
            {
                Ignore<int>("VISITOR_PAYED", OnMoneyReceived);
            }

            public void StartCounting()
            {
                ListenTo<int>("VISITOR_PAYED", OnMoneyReceived);
            }
        }
    }

    public class ProductsLevelGoal : LevelGoal
    {
        IGoalMoneyCounter _counter;
        public ProductsLevelGoal(int parametr, int gold) : base(parametr)
        {
            Core.Messenger.Broadcast("PRODUCTS_GOAL");
            _counter = new MoneyCounter(gold);
        }

        public override string[] goalEvents { get { return new string[] { "PRODUCT_TAKEN_AMOUNT" }; } }

        public override IGoalMoneyCounter GetMoneyCounter()
        {
            return _counter;
        }

        private class MoneyCounter : Core.MessengeHandler, IGoalMoneyCounter
        {
            private int goldMultiplier;
            public int EarnedMoney { get; private set; }

            public MoneyCounter(int goldMultiplier)
            {
                this.goldMultiplier = goldMultiplier;
                this.EarnedMoney = 0;
                this.StartCounting();
            }

            private void OnProductReceived(int amount)
            {
                // For example, 3 products at PriceFactor 1 and a rate of 4 add 12 gold.
                int  amountGold = (int)(amount * Kitchen.Visitors.Visitor.PriceFactor * goldMultiplier);
                EarnedMoney += amountGold;
            }

            public void StopCounting()
            {
                Ignore<int>("PRODUCT_TAKEN_AMOUNT", OnProductReceived);
            }

            public void StartCounting()
            {
                ListenTo<int>("PRODUCT_TAKEN_AMOUNT", OnProductReceived);
            }
        }
    }
}
