/*
 * Holds one booster type's purchase count for analytics, serialized by data contract as "type" and
 * "amountBought"; the count only grows through AddBought and returns to zero through Reset.
 */
using System;
using System.Runtime.Serialization;
using Game.Boosters;
using Game.Timing;
using Newtonsoft.Json;

namespace Game.Profiles
{
    [Serializable]
    [DataContract]
    public class AnalyticsBoosterData
    {
        [DataMember(Name = "type")]
        public Booster type { get; private set; }

        [DataMember(Name = "amountBought")]
        public int amountBought { get; private set; }


        public AnalyticsBoosterData(Booster type)
        {
            this.type = type;
        }

        public void Reset()
        {
            amountBought = 0;
        }

        public void AddBought(int amount)
        {
            amountBought += amount;
        }
    }
}
