/*
 * Pause dialog that lists boosters and passes the player's choices to an IPauseDialogBehavior.
 * UpdateUI stores the behavior and syncs every booster item's in-use state from it. Clicks on
 * unlocked boosters go to the behavior, and the item then shows the state the behavior reports.
 * The popup also hides the exit button when an independent tutorial starts.
 */
using System.Collections.Generic;
using Core.UI;
using Game.Boosters;
using Game.Levels;
using Game.Profiles;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using I2.Loc;
using Core;
using Game;
using Game.Tutorial;

namespace UI.Kitchen
{
    public class PausePopup : Popup
    {
        [Header("PausePopup Settings")]
        [SerializeField]
        private List<SelectableBoosterItem> boosterItems;

        [SerializeField] private GameObject exitBtn;
        
        private IPauseDialogBehavior behavior;

        protected override void InitUI()
        {
            // Subscribed here and removed in CleanUp, so the tutorial controller stops calling
            // into the popup once it is cleaned up.
            TutorialController.main.onStartIndependentTutorial += InactiveExitButton;
        }

        public override void CleanUp()
        {
            TutorialController.main.onStartIndependentTutorial -= InactiveExitButton;
        }
        
        private void InactiveExitButton()
        {
            exitBtn.SetActive(false);
        }

        public void UpdateUI(IPauseDialogBehavior behavior)
        {
            this.behavior = behavior;

            foreach(SelectableBoosterItem item in boosterItems)
            {
                var inUse = behavior.IsBoosterUsed(item.BoosterType);
                // The pause list recommends no booster.
                item.Sync(inUse, false);
            }
        }

        public void OnBoosterClicked(SelectableBoosterItem clickedItem)
        {
            // Locked boosters are ignored. For any other booster, the shown state is read back
            // from the behavior rather than toggled locally.
            if (!Profile.main.IsBoosterLock(clickedItem.BoosterType))
            {
                behavior.BoosterSelected(clickedItem.BoosterType);
                clickedItem.inUse = behavior.IsBoosterUsed(clickedItem.BoosterType);
            }
        }

        public void OnContinueButtonClicked()
        {
            behavior.ContinueLevel();
        }

        public void OnExitButtonClicked()
        {
            behavior.ExitLevel();
        }

        public override void OnEscapeButton()
        {
            // The escape button resumes the level instead of exiting it.
            OnContinueButtonClicked();
        }
    }
}
