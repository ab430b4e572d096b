/*
 * Unity singleton that keeps at most one current tutorial block and decides when a new one may
 * start. On Awake it creates a listener for each situational tutorial not yet finished in the
 * profile, and each listener calls back into TryStartSituationalTutorial. Independent tutorials
 * are picked by the profile's next block number and gated by scene and level. Dialog tutorials
 * start by ID. Tutorial popups go through PopupController under the "tutorial" key.
 */
using Core.UI;
using Game.Tutorial.Settings;
using UI.Tutorial;
using UnityEngine;
using UnityEngine.SceneManagement;
using System;
using Game.CityScene;
using Core;

namespace Game.Tutorial
{
	public class TutorialController : Singleton<TutorialController>
	{
		[SerializeField]
		private TutorialBlocksSettings blocksSettings;

		public System.Action onStartIndependentTutorial;

		private ITutorialBlock tutorialBlock;

		protected override void Awake()
		{
			base.Awake();
			StartSutuationalTutorials();
		}

		public void ShowTutorial(string tutorialId, Action onClickTutorial, Action<int> registerClicks)
		{
			var popup = PopupController.main.AddToQueue<TutorialPopup>("tutorial");
			popup.UpdateUI(TutorialsUISettings.main.GetSettings(tutorialId), onClickTutorial, registerClicks);
		}

		public void HideTutorial() =>
			PopupController.main.Close("tutorial");

		public void StartSutuationalTutorials()
		{
			foreach (var tutorialData in blocksSettings.situationalTutorials)
			{
				if (!Profiles.TutorialData.main.IsSituationalTutorialFinished(tutorialData.id))
				{
					var tutorialListenner = new SituationalTutorialListenner(tutorialData);
					tutorialListenner.StartListenning();
				}
			}
		}

		public void TryStartSituationalTutorial(SituationalTutorialListenner tutorial)
		{
			// A situational tutorial is refused while a block is still running or any popup is
			// shown. Its listener stays subscribed, so the next event tries again.
			if (tutorialBlock != null && !tutorialBlock.isFinished
			|| PopupController.main.isPopupShown)
			{
				return;
			}

			// The listener is unsubscribed before starting, so each situational tutorial starts at
			// most once from it.
			tutorial.StopListenning();
			tutorialBlock = tutorial.GetBlock();
			tutorialBlock.Start();
		}

		public void TryShowNextIndependentTutorial()
		{
			var nextIndex = Profiles.TutorialData.main.nextTutorialBlockNumber;
			var tutorialData = blocksSettings.GetIndependentTutorialData(nextIndex);

			if (tutorialData != null)
			{
				TryStartIndependentTutorialBlock(tutorialData);
			}
		}

		void TryStartIndependentTutorialBlock(IndependentTutorialBlockData tutorialData)
		{
			// Unlike situational tutorials, shown popups don't block an independent one.
			if (tutorialBlock != null && !tutorialBlock.isFinished)
			{
				return;
			}

			if (CanStartTutorialBlock(tutorialData))
			{
				tutorialBlock = new IndependentTutorialBlock(tutorialData);
				tutorialBlock.Start();
				onStartIndependentTutorial?.Invoke();
			}
		}

		private bool CanStartTutorialBlock(IndependentTutorialBlockData tutorialData)
		{
			// Both the active scene and the current level ID must match the block's data.
			return SceneManager.GetActiveScene().name.Equals(
				SceneLoader.GetSceneName(tutorialData.startScene))
				&& Profiles.Profile.main.CurrentLevelInfo.CurrentLevelId.Equals(tutorialData.levelId);
		}

		public void StartDialogTutorialBlockByID(string tutorialID)
		{
			var tutorialData = blocksSettings.GetDialogTutorialData(tutorialID);

			if (tutorialData != null)
			{
				// A dialog block replaces the current block without checking whether it has
				// finished.
				tutorialBlock = new TutorialBlock(tutorialData);
				tutorialBlock.Start();
			}
		}

		public void FinishAllTutorials()
		{
			// One FinishTutorialBlock call per independent tutorial: with
			// totalIndependentTutorials of 5, it is called five times.
			for (int i = 0; i < blocksSettings.totalIndependentTutorials; i++)
			{
				Profiles.TutorialData.main.FinishTutorialBlock();
			}

			foreach (var tutorialData in blocksSettings.situationalTutorials)
			{
				Profiles.TutorialData.main.FinishSituationalTutorial(tutorialData.id);
			}
		}
	}
}
