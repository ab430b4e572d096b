/*
 * Attempts controller contract: restore an attempt for gems or for video, remove an attempt, and
 * register or remove view listeners.
 */
namespace Game.Attempts
{
    public interface IRestoreAttemptsController
    {
        void RestoreAttemptForGems();

        void RemoveAttempt();

        void RestoreAttemtpForVideo();
        
        void SetAttemptViewListener(IAttemptsViewListener o);
        
        void RemoveListener(IAttemptsViewListener attemptsListener);



        bool CanRestoreForVideo { get; }
    }
}
