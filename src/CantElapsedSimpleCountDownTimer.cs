/*
 * A countdown timer that decrements its remaining time while running and reports each step through
 * OnTick, but always reports itself as not elapsed, so it stays at zero instead of finishing. It
 * never calls OnElapsed from its own Update.
 */
using Game.Timing;

public class CantElapsedSimpleCountDownTimer : SimpleCountDownTimer
{
    public CantElapsedSimpleCountDownTimer(int id, float duration, OnTickDelegate OnTick, OnElapsedDelegate OnElapsed) : base(id, duration, OnTick, OnElapsed)

    {
        this.id = id;
        this.duration = duration;
        this.OnTick = OnTick;
        this.OnElapsed = OnElapsed;
        timeLeftToEnd = duration;
        running = true;
    }

    public override bool elapsed => false;

    /// <summary>
    /// OnTick receives the seconds left and the fraction left: with a duration of 10 and 4 seconds
    /// passed, it gets 6 and 0.6. At zero it keeps sending 0 and 0 on every update.
    /// </summary>
    public override void Update(float delta)
    {
        if (running)
        {
            timeLeftToEnd -= delta;
            if (timeLeftToEnd <= 0)
                timeLeftToEnd = 0;
            if (OnTick != null)
                OnTick(timeLeftToEnd, timeLeftToEnd / duration);
        }
    }
}
