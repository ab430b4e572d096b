using Game.Tutorial.Settings;
using Core.UI;
using UnityEngine;
using Core;

namespace Game.Tutorial
{
	/// <summary>
	/// Puts an optional start event and delay in front of the steps. Start waits for startEvent if
	/// one is set. OnStart then unsubscribes and either starts the first step at once or, when
	/// delay is above zero, hands StartFirstStep to a new TutorialDelayObject.
	/// </summary>
	public class TutorialBlockWithDelay : TutorialBlock
	{
		float delay;
		string startEvent;

		public TutorialBlockWithDelay(TutorialBlockDataWithDelay data) : base(data)
		{
			delay = data.delay;
			startEvent = data.startEvent;
		}

		public override void Start()
		{
			if (!string.IsNullOrEmpty(startEvent))
			{
				ListenTo(startEvent, OnStart);
				return;
			}

			OnStart();
		}

		protected void OnStart()
		{
			if (!string.IsNullOrEmpty(startEvent))
			{
				// Unsubscribing makes the start event trigger this block only once.
				Ignore(startEvent, OnStart);
			}

			if (delay > 0)
			{
				DelayBeforeStart();
				return;
			}

			StartFirstStep();
		}

		protected void DelayBeforeStart()
		{
			var gameObject = new GameObject();
			gameObject.AddComponent<TutorialDelayObject>().Init(delay, StartFirstStep);
		}
	}
}
