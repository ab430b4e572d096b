/*
 * Value-type bundle of per-level services that implements ILevelObjects: goal, counters, analytics
 * data, view, sounds, visitor spawner and level conditions. Because it is a struct, setting a
 * property on a copy leaves the original unchanged.
 */
using System.Collections.Generic;
using Core.Analytics.Metrica.Data;
using Game.Audio;
using Game.Kitchen.Visitors.Spawning;

namespace Game.Levels.Building
{
    public struct LevelHelpers : ILevelObjects
    {
        public ILevelGoal LevelGoal { get; set; }
        public ILevelCounter Counter { get; set; }
        public MetricaLevelData Metrica { get; set; }
        public Core.Analytics.FBLevelAnalyticsData FbAnalytics { get; set; }
        public IGoalMoneyCounter MoneyCounter { get; set; }
        public ILevelView View { get; set; }
        public IComboCounter ComboCounter { get; set; }
        public LevelSoundsEffect SoundEffect { get; set; }
        public ISpawner Spawner { get; set; }
        public List<ILevelCondition> LevelCondition { get; set; }
    }
}
