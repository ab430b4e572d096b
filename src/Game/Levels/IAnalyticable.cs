/*
 * Objects that accept a level analytics behaviour to report to.
 */
namespace Game.Levels
{
    public interface IAnalyticable
    {
        void SetLevelAnalyticsBehaviour(ILevelAnalyticsBehavior levelAnalyticsBehavior);
    }
}
