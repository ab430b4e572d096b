/*
 * Reward that parses its booster name case-insensitively at construction, with Enum.Parse throwing
 * for an unknown name, and adds that many boosters to the main profile when taken.
 */
using Game.Boosters;
using Game.Profiles;

namespace Game.Rewards
{
    public class BoosterReward : IReward
    {
        protected int amount;
        protected Booster boosterType;

        public BoosterReward(string boosterType, int amount)
        {
            this.boosterType = (Booster)System.Enum.Parse(typeof(Booster), boosterType, true);
            this.amount = amount;
        }

        public virtual void Take(string reason)
        {
            Profile.main.AddBooster(boosterType, amount);
        }
    }
}
