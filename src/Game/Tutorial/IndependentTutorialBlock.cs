/*
 * Marks an independent tutorial block as done through TutorialData. It does so at once, or, if a
 * finish event is set, the first time that event fires, after unsubscribing.
 */
using Game.Tutorial.Settings;
using Game.Profiles;
using Core;

namespace Game.Tutorial
{
	public class IndependentTutorialBlock : TutorialBlockWithDelay
	{
		string finishEvent;

		public IndependentTutorialBlock(IndependentTutorialBlockData data) : base(data)
		{
			finishEvent = data.finishEvent;
		}

		protected override void OnFinish()
		{
			if (!string.IsNullOrEmpty(finishEvent))
			{
				ListenTo(finishEvent, SaveTutorialAfterEvent);
				return;
			}

			TutorialData.main.FinishTutorialBlock();
		}

		void SaveTutorialAfterEvent()
		{
			Ignore(finishEvent, SaveTutorialAfterEvent);
			TutorialData.main.FinishTutorialBlock();
		}
	}
}
