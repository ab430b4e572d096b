/*
 * Counts earned money between StartCounting and StopCounting.
 */
namespace Game.Levels
{
    public interface IGoalMoneyCounter
    {
        int EarnedMoney { get; }
        void StartCounting ();
        void StopCounting ();
    }
}
