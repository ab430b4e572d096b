/*
 * Level config record, identified by UniqueID through IDataObject, giving goal and counter
 * parameters, flag conditions, complexity, product count, kitchen id and FailsToUseAnotherConfig.
 */
using Core.Data.Levels;
using GameKit.Data;

namespace Game.Data.Levels
{
    public interface IDLevel : IDataObject
    {
        ConditionLevel Conditions { get; }
        LevelParam<LevelGoalType> LevelGoal { get; }
        LevelParam<CounterType> LevelCounter { get; }
        LevelComplexity Complexity { get; }
        int ProductsCount { get; }
        string KitchenID { get; }
        int FailsToUseAnotherConfig { get; }
    }
}
