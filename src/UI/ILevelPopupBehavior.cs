/*
 * Contract supplying a level popup with its name, goal type, condition, time-icon flag and goal
 * maximum, plus hooks for booster choice, recommendation, rejection and Metrica level data.
 */
using Core.Analytics.Metrica.Data;
using Game.Boosters;
using Game.Data.Levels;
namespace UI
{
	public interface ILevelPopupBehavior
	{
		string levelName { get; }
		LevelGoalType goalType { get; }
		ConditionLevel conditionType { get; }
		bool isTimeIconEnabled { get; }
		int goalMaxValue { get; }

		void BoosterSelected(Booster b);
		bool IsBoosterRecommended(Booster b);
		void OnReject();
		MetricaLevelData GetMetricaLevelData();
	}
}
