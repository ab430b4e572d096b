/*
 * Timer listener that also receives the total number of attempts.
 */
using Core;

namespace Game.Attempts
{
    public interface IAttemptsViewListener : ITimerListener
    {
        void SetTotalAttempts(int totalAttempts);
    }
}
