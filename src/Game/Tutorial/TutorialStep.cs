/*
 * Runs one tutorial step: it waits for the step's start event if there is one, shows the step
 * through TutorialController, then waits for either its final event or the click callback, hides
 * the tutorial and reports the tap count to the caller. On the Meta scene, UI touches stay blocked
 * while the start event is pending and are released once the step shows. When isGamePaused is set,
 * the game is paused for as long as the step is shown.
 */
using System;
using Core.Analytics.Metrica;
using Core.UI;
using Game.Tutorial.Settings;
using UnityEngine.SceneManagement;

namespace Game.Tutorial
{
    public class TutorialStep : Core.MessengeHandler
    {
        private System.Action<int> onFinish;
        private TutorialStepData data;
        private int tapsCount;

        public TutorialStep(TutorialStepData data)
        {
            this.data = data;
            tapsCount = 0;
        }

        public void Start(Action<int> onFinish)
        {
            this.onFinish = onFinish;

            // UI touches are blocked only when the active scene is Meta.
            if (SceneManager.GetActiveScene().name == SceneLoader.GetSceneName(Scene.Meta))
            {
                PopupController.main.blockUITouch = true;
            }

            if (!string.IsNullOrEmpty(data.startEvent))
            {
                // OnShowTutorial removes this listener, so the step is shown only on the first
                // start event.
                ListenTo(data.startEvent, OnShowTutorial, true);
            }
            else
            {
                OnShowTutorial();
            }
        }

        private void OnShowTutorial()
        {
            if (SceneManager.GetActiveScene().name == SceneLoader.GetSceneName(Scene.Meta))
            {
                PopupController.main.blockUITouch = false;
            }

            if (!string.IsNullOrEmpty(data.startEvent))
            {
                Ignore(data.startEvent, OnShowTutorial, true);
            }

            if (data.isGamePaused)
            {
                PauseHandler.Pause();
            }

            // With a final event, onClick stays null and only that event ends the step; without
            // one, the click callback ends it.
            Action onClick = SetOnClickEvent();

            TutorialController.main.ShowTutorial(data.id, onClick, AddTap);
        }

        private Action SetOnClickEvent()
        {
            Action onClick = null;

            if (!string.IsNullOrEmpty(data.finalEvent))
            {
                ListenTo(data.finalEvent, OnFinish);
            }
            else
            {
                onClick += OnFinish;
            }

            return onClick;
        }

        private void OnFinish()
        {
            if (!string.IsNullOrEmpty(data.finalEvent))
            {
                Ignore(data.finalEvent, OnFinish);
            }

            // The reason is click only around this HideTutorial call and is set back to auto right
            // after.
            UIAnalyticsController.main.SetChangeReason(ScreenChangeReason.click);
            TutorialController.main.HideTutorial();
            UIAnalyticsController.main.SetChangeReason(ScreenChangeReason.auto);

            if (data.isGamePaused)
            {
                PauseHandler.Resume();
            }

            // The caller gets the capped tap count.
            onFinish?.Invoke(tapsCount);
        }

        private void AddTap(int amount)
        {
            tapsCount += amount;
            // Capped at 10: for example 8 taps plus 4 gives 12, stored as 10.
            if (tapsCount > 10)
            {
                tapsCount = 10;
            }
        }
    }
}
