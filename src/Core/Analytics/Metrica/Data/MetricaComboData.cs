/*
 * Accumulates combo statistics for analytics: how often each combo level occurred and the total
 * coins from combo rewards. The counts are formatted into a comma-separated string on every read
 * of comboLevelsString.
 */
using System.Collections.Generic;

namespace Core.Analytics.Metrica.Data
{
    public class MetricaComboData
    {
        /// <summary>
        /// SortedDictionary keeps keys ascending, so the string lists combo levels in increasing
        /// order whatever order they were added in.
        /// </summary>
        private SortedDictionary<int, int> comboLevelCounts = new SortedDictionary<int, int>();
        public int coins { get; private set; }
        public string comboLevelsString
        {
            get { return GetComboLevelsString(); }
        }

        public void AddComboLevel(int comboLevel)
        {
            if (!comboLevelCounts.ContainsKey(comboLevel))
            {
                comboLevelCounts.Add(comboLevel, 1);
                return;
            }
            comboLevelCounts[comboLevel]++;
        }

        public void AddComboReward(int comboReward)
        {
            coins += comboReward;
        }

        /// <summary>
        /// Example: levels 3, 2, 3 give "combo_x2_1,combo_x3_2"; with no combos recorded the result
        /// is "none".
        /// </summary>
        private string GetComboLevelsString()
        {
            if (comboLevelCounts.Count > 0)
            {
                var stringList = new List<string>(comboLevelCounts.Count);
                foreach (var currentCombo in comboLevelCounts)
                {
                    stringList.Add(string.Format("combo_x{0}_{1}", currentCombo.Key, currentCombo.Value));
                }
                return string.Join(",", stringList.ToArray());
            }

            return "none";
        }
    }
}
