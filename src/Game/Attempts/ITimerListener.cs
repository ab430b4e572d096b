/*
 * Receives each timer tick as separate integers for minutes and seconds.
 */
namespace  Game.Attempts
{
    public interface ITimerListener
    {
        void OnTimerTick(int minutes, int seconds);
    }
}
