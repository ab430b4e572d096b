/*
 * Counts dishes for level analytics: given, failed, and a total that reports the larger of the
 * constructor default and the sum passed to AddDishes. For example, default 10 with 4 added
 * reports 10, and with 12 added reports 12.
 */
using UnityEngine;

namespace Core.Analytics.Metrica.Data
{
    public class MetricaDishesData
    {
        private readonly int defaultTotalDishes;
        private int currentTotalDishes;

        public int totalDishes => Mathf.Max(defaultTotalDishes, currentTotalDishes);
        public int givenAmount { get; private set; }
        public int failedAmount { get; private set; }

        public MetricaDishesData(int defaultTotalDishes)
        {
            this.defaultTotalDishes = defaultTotalDishes;
        }

        public void AddDishes(int amount)
        {
            currentTotalDishes += amount;
        }

        public void AddGivenDishes(int amount)
        {
            givenAmount += amount;
        }

        public void AddFailedDishes(int amount)
        {
            failedAmount += amount;
        }
    }
}
