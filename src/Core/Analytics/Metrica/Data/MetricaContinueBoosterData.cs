/*
 * Tracks a level's continue booster for analytics: its type from the level counter's
 * boosterDescription, amounts bought and used, and a "yes"/"no" used flag. The summary joins type
 * and uses, so type "x" used twice gives "x_2".
 */
using Game.Boosters;
using Game.Levels;

namespace Core.Analytics.Metrica.Data
{
    public class MetricaContinueBoosterData
    {
        private bool isBoosterUsed;

        public string type { get; private set; }
        public int amountBought { get; private set; }
        public int amountUsed { get; private set; }
        public string boosterUsedString => isBoosterUsed ? "yes" : "no";

        public void SetBoosterUsed()
        {
            isBoosterUsed = true;
            amountUsed++;
        }
        
        public void SetBoosterBought(int amount)
        {
            amountBought += amount;
        }

        public void SetBoosterParameters(ILevelCounter levelCounter)
        {
            type = levelCounter.boosterDescription;
        }

        public string GetUsedBoostersStringWithAmount()
        {
            return type + "_" + amountUsed;
        }
    }
}
