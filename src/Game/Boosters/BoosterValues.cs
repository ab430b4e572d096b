/*
 * Two dictionaries keyed by Booster: one holds an on/off flag per booster and the other holds a
 * count. Both constructors add every enum value, so Check never misses a key for a defined
 * booster.
 */
using System;
using System.Collections.Generic;

namespace Game.Boosters
{
    /// <summary>
    /// Используется для проверки состояния бустеров,а так же для определения их состояния/количества в игре
    /// </summary>
    public class BoosterBoxStatus : Dictionary<Booster, bool>, IBoosterStatus<bool>
    {
        public BoosterBoxStatus()
        {
            foreach (Booster b in Enum.GetValues(typeof(Booster)))
                Add(b, false);
        }

        public bool Check(Booster key)
        {
            return this[key];
        }

        public void ChangeState(Booster key, bool? value = null)
        {
            // A given value is stored as is; null flips the current flag, so false becomes true.
            if (value.HasValue) this[key] = (bool)value;
            else this[key] = !this[key];
        }
    }

    public class BoostersAmmount : Dictionary<Booster, int>, IBoosterStatus<int>
    {
        public BoostersAmmount()
        {
            foreach (Booster b in Enum.GetValues(typeof(Booster)))
                Add(b, 0);
        }

        public int Check(Booster key)
        {
            return this[key];
        }

        public void AddAmmount(Booster b, int ammount)
        {
            // A negative amount subtracts from the count.
            this[b] += ammount;
        }

        public void ChangeState(Booster key, int? value = null)
        {

            // Null resets the count to zero rather than toggling it.
            if (value.HasValue) this[key] = (int)value;
            else this[key] = 0;
        }
    }
}
