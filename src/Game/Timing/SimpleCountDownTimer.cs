/*
 * Countdown timer driven from outside. TimeManager calls Update with each frame's delta, which
 * lowers the time left and reports it to OnTick, and it calls CallElapsedHandler once elapsed is
 * true. Pause and Resume switch whether Update counts down, while Prolong and ProlongDurationBy
 * change the remaining time.
 */
using UnityEngine;

namespace Game.Timing {
  public class SimpleCountDownTimer {
    public delegate void OnTickDelegate(float timeLeftToEnd, float percentLeftToEnd);

    public delegate void OnElapsedDelegate();

    public int id { get; protected set; }
    protected float duration; //Общая продолжительность таймера
    protected float timeLeftToEnd; //Продолжительность таймера

    protected OnTickDelegate  OnTick;   //Обновление таймера
    protected OnElapsedDelegate OnElapsed;  //Окончание таймера

    public string ElapasedName {
      get {
        // The elapsed handler's method name is read on first access and cached after that.
        if (_name == null) { _name = OnElapsed.Method.Name; }

        return _name;
      }
    }

    private string _name;

    protected bool running;

    public SimpleCountDownTimer(int id, float duration, OnTickDelegate OnTick, OnElapsedDelegate OnElapsed) {
      this.id          = id;
      this.duration    = duration;
      this.OnTick      = OnTick;
      this.OnElapsed   = OnElapsed;
      this.timeLeftToEnd = duration;
      running          = true;
    }

    /// <summary>
    /// Stays false while any time remains; a paused timer keeps its time and so never elapses.
    /// </summary>
    virtual public bool elapsed => timeLeftToEnd <= 0;

    virtual public void Update(float delta) {
      if (running == false) { return; } //Не обновляем, пока таймер не запущен

      timeLeftToEnd -= delta; //Сократим оставшееся время

      // The time left can go below zero on the last tick: with duration 10 and 12 seconds passed,
      // OnTick receives -2 and -0.2.
      OnTick?.Invoke(timeLeftToEnd, timeLeftToEnd / duration); //Обновим таймер
    }

    public void CallElapsedHandler() {
      OnElapsed?.Invoke();
    }

    //Приостановить таймер
    public void Pause() {
      running = false;
    }

    //Увеличить продолжительность еще на время
    public void Prolong(float period) {
      timeLeftToEnd += period;
      // Remaining time is capped at duration: with duration 10 and 3 left, Prolong(9) gives 10,
      // not 12.
      if (timeLeftToEnd > duration) { timeLeftToEnd = duration; }
    }
    
    public void ProlongDurationBy(float increaseFactor) {
      // The time already passed stays fixed: duration 10 with 4 left (6 passed) and factor 1.5
      // gives duration 15 with 9 left, so the reported fraction goes from 0.4 to 0.6.
      float passedTime = duration - timeLeftToEnd;
      duration *= increaseFactor;
      timeLeftToEnd = duration - passedTime;
    }

    //Продолжить таймер
    public void Resume() {
      running = true;
    }
  }
}
