/*
 * Reward that parses a currency name case-insensitively at construction and, when taken, changes
 * the user's balance of that currency by the amount; gem rewards also send a gem analytics event
 * carrying the reason.
 */
using Core.Analytics.Metrica;
using Game.Profiles;

namespace Game.Rewards
{
    public class CurrencyReward : IReward
    {
        protected int amount;
        protected Currency currencyType;

        public CurrencyReward(string type, int amount)
        {
            currencyType = (Currency)System.Enum.Parse(typeof(Currency), type, true);
            this.amount = amount;
        }
        
        public virtual void Take(string reason)
        {
            UserResources.main.ChangeCurrencyAmount(currencyType, amount, true);
            if (currencyType == Currency.Gem)
            {
                MetricaAnalyticsManager.main.SendGetGemsEvent(amount, reason);
            }
        }     
    }

}
