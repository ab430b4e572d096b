/*
 * Counts down a named duration against SecureTimeManager's game clock rather than wall time, so a
 * countdown keeps its start point across restarts once the object is serialized and restored. The
 * constructor stamps startTime from that clock, and elapsed, secondsToEnd and endTime all measure
 * against it. Run hands the remaining seconds to TimeManager for per-tick and elapsed callbacks
 * and stores the returned id so Stop can cancel that timer. ISerializable support writes
 * startTime, duration and name under three fixed keys and reads them back by the same keys.
 */
using System;
using UnityEngine;

namespace Game.Timing
{
	/// <summary>
	/// Таймер, который будет отсчитывать время, даже после перезапуска приложения.
	/// </summary>
	[Serializable]
	public class LongRunningTimer : System.Runtime.Serialization.ISerializable
	{
		public LongRunningTimer(string name, float duration)
		{
			this.name = name;
			this.duration = duration;
			startTime = SecureTimeManager.main.GetGameDurationSeconds();
		}

		/// <summary>
		/// Возвращает, истекло ли время на таймере.
		/// </summary>
		public bool elapsed{
			get {
				// Elapsed once the seconds passed since startTime reach duration; for example
				// duration 60, start 100 and clock 160 give 60 <= 60, so true.
				return duration <= (SecureTimeManager.main.GetGameDurationSeconds()-startTime);
			}
		}

		/// <summary>
		/// Возвращает время начала таймера.
		/// </summary>
		public float startTime{
			get;
			private set;
		}

		/// <summary>
		/// Возвращает, сколько именно секунд осталось у таймера.
		/// </summary>
		public float secondsToEnd{
			get{
				// Abs keeps the elapsed part positive even if the clock reads earlier than
				// startTime; for example duration 60, start 100 and clock 130 give 30, and the
				// result turns negative once the end has passed.
				return duration - Mathf.Abs(SecureTimeManager.main.GetGameDurationSeconds()-startTime);
			}
		}

		public float endTime{
			get{
				return startTime+duration;
			}
		}

		public void Run(SimpleCountDownTimer.OnTickDelegate onTickCallback, SimpleCountDownTimer.OnElapsedDelegate onElapsedCallback)
		{
			// Remaining seconds at the moment of the call; it is zero or negative when the timer
			// has already elapsed and is passed to StartTimer as it is.
			float currDuration = duration - (SecureTimeManager.main.GetGameDurationSeconds()-startTime);
			// The id is kept so Stop can cancel this same timer.
			timerId = TimeManager.main.StartTimer(currDuration, onTickCallback, onElapsedCallback, false);
		}

        public void Stop()
        {
            // The call is skipped when TimeManager.main is null.
            if(TimeManager.main != null)
                TimeManager.main.StopTimer(timerId);
        }

        public LongRunningTimer (System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context)
		{
			System.Runtime.Serialization.SerializationInfoEnumerator enumerator = info.GetEnumerator();
			// Entries with any other name are ignored, and a key that is absent leaves its
			// property at the default of 0 or null.
			while (enumerator.MoveNext())
			{
				switch (enumerator.Current.Name)
				{
				case "burger.v1.01":
					startTime = info.GetSingle("burger.v1.01");
					break;
				case "burger.v1.02":
					duration = info.GetSingle("burger.v1.02");
					break;
				case "burger.v1.03":
					name = info.GetString("burger.v1.03");
					break;
				}
			}
		}

		public void GetObjectData (System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context)
		{
			// These keys must match the ones read in the deserialization constructor, or the
			// stored values are lost on load.
			info.AddValue("burger.v1.01", startTime);
			info.AddValue("burger.v1.02", duration);
			info.AddValue("burger.v1.03", name);
		}

		public string name{
			get;
			private set;
		}

		public float duration{
			get;
			private set;
		}

        public int timerId;
	}
}
