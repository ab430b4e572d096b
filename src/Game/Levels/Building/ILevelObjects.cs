/*
 * Bundle of what is built for one level: goal, counter, analytics data, money and combo counters,
 * view, sound effect, spawner and fail conditions.
 */
using System.Collections.Generic;
using Core.Analytics;
using Core.Analytics.Metrica.Data;
using UI.Kitchen;

namespace Game.Levels.Building
{
    public interface ILevelObjects
    {
        ILevelGoal LevelGoal { get; }
        ILevelCounter Counter { get; }
        MetricaLevelData Metrica { get; }
        FBLevelAnalyticsData FbAnalytics { get; }
        IGoalMoneyCounter MoneyCounter { get;}
        ILevelView View { get; }
        IComboCounter ComboCounter { get; }
        Game.Audio.LevelSoundsEffect SoundEffect { get; }
        Kitchen.Visitors.Spawning.ISpawner Spawner { get; }
        /// <summary>
        /// A list, so a level can carry several conditions or none.
        /// </summary>
        List<ILevelCondition> LevelCondition { get; }
    }
}
