using Game.Tutorial.Settings;
using Game.Profiles;
using Core;

namespace Game.Tutorial
{
	/// <summary>
	/// Ожидает наступление события и пытается запустить туториал. Если существует активный туториал, то отказывается запускать новый.
	/// </summary>
	/// <see cref="SituationalTrigger"/>
	public class SituationalTutorialListenner : MessengeHandler
	{
		SituationalTutorialBlockData data;

		public SituationalTutorialListenner(SituationalTutorialBlockData data)
		{
			this.data = data;
		}

		/// <summary>
		/// Each listener fires once at most: starting the tutorial stops listening.
		/// </summary>
		public void StartListenning()
		{
			ListenTo(data.situationalEvent, StartTutorial);
		}
		
		public void StopListenning()
		{
			Ignore(data.situationalEvent, StartTutorial);
		}

		/// <summary>
		/// The controller may refuse while another tutorial or a popup is active; listening then
		/// continues for the next event.
		/// </summary>
		void StartTutorial() =>
			TutorialController.main.TryStartSituationalTutorial(this);

		public ITutorialBlock GetBlock() =>
			new SituationalTutorialBlock(data);
	}

	/// <summary>
	/// Активный туториал. Своего рода декоратор. Сообщает <see cref="Profile"/> когда заканчиваются ситуативные туториалы.
	/// </summary>
	/// <see cref="SituationalTrigger"/>
	public class SituationalTutorialBlock : TutorialBlockWithDelay
	{
		public SituationalTutorialBlock(TutorialBlockDataWithDelay data) : base(data) { }

		/// <summary>
		/// Records this situational tutorial as finished so it is not listened for on later runs.
		/// </summary>
		protected override void OnFinish()
		{
			TutorialData.main.FinishSituationalTutorial(data.id);
		}
	}
}
