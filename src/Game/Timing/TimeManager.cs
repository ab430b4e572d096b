/*
 * Owns all running countdown timers. StartTimer creates a timer with a new id, and the id-based
 * methods pause, resume, lengthen or drop it. Update advances each timer by the frame delta, and
 * once a timer has elapsed it removes the timer and then calls its elapsed handler.
 */
using System.Collections.Generic;
using Core;
using UnityEngine;

namespace Game.Timing {
  //Считает время и вызывает события
  public class TimeManager : Singleton<TimeManager> {
    /// <summary>
    /// Sets only the list's starting capacity; more timers can still be added.
    /// </summary>
    private const int MAX_TIMER_AMOUNT = 20;

    /// <summary>
    /// Static and only ever incremented, so ids start at 0 and differ across all TimeManager
    /// instances.
    /// </summary>
    private static int lastTimerId = 0;

    private List<SimpleCountDownTimer> runningTimers;

    public TimeManager() {
      runningTimers = new List<SimpleCountDownTimer>(MAX_TIMER_AMOUNT);
    }
    
    public int StartTimer(float duration, SimpleCountDownTimer.OnTickDelegate OnTickCallback, SimpleCountDownTimer.OnElapsedDelegate OnElapsedCallback, bool CantElapsedTimer = false) {
      SimpleCountDownTimer timer;

      if (!CantElapsedTimer) {
        timer = new SimpleCountDownTimer(lastTimerId++, duration, OnTickCallback, OnElapsedCallback);
      }
      else {
        // The flag only chooses the CantElapsedSimpleCountDownTimer subclass; the same callbacks
        // are passed either way.
        timer = new CantElapsedSimpleCountDownTimer(lastTimerId++, duration, OnTickCallback, OnElapsedCallback);
      }
        
      runningTimers.Add(timer);

      return timer.id;
    }

    public void PauseTimer(int id) {
      // Here and in the next three methods, an unknown or already removed id is ignored.
      SimpleCountDownTimer timer = runningTimers.Find(t => t.id == id);
      
      if (timer != null) {
        timer.Pause();
      }
    }

    public void ProlongTimer(int id, float period) {
      SimpleCountDownTimer timer = runningTimers.Find(t => t.id == id);
      
      if (timer != null) {
        timer.Prolong(period);
      }
    }
    
    public void ProlongTimerDurationBy(int id, float increaseFactor) {
      SimpleCountDownTimer timer = runningTimers.Find(t => t.id == id);
      
      if (timer != null) {
        timer.ProlongDurationBy(increaseFactor);
      }
    }
    
    public void ResumeTimer(int id) {
      SimpleCountDownTimer timer = runningTimers.Find(t => t.id == id);
      
      if (timer != null) {
        timer.Resume();
      }
    }

    public void StopTimer(int id) {
    // Removes the timer without calling its elapsed handler.
    runningTimers.RemoveAll(t => t.id == id);
    }

    private void Update() {
      for (int i = runningTimers.Count - 1; i >= 0; --i) { //Проходим в обратном порядке, т.к. список может меняться
        // The elapsed check comes before Update, so a timer that drops to zero or below is removed
        // on the next frame, not the one where it crossed zero.
        if (runningTimers[i].elapsed) { //Исчерпал время
          SimpleCountDownTimer timer = runningTimers[i]; //Запомним объект, чтобы потом вызвать обработчик окончания таймера
          // Removing the timer before calling its handler means the handler can no longer find it
          // by id. Any timer the handler starts lands past the current index, so it is first
          // updated on the next frame.
          runningTimers.RemoveAt(i); //Удаляем отработавший таймер
          timer.CallElapsedHandler(); //Теперь уже вызываем обработчик
        }
        else { //Обновим таймер
          runningTimers[i].Update(Time.deltaTime);
        }
      }
    }
  }
}
