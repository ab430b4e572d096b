/*
 * Defeat dialog that shows the goal result and the level condition, marks which of the two caused
 * the loss, and reports the player's choice when it closes. UpdateUI fills the bars and stores a
 * callback. The exit, try-again and escape handlers record the choice and close the popup. The
 * base onClosed event, hooked in InitUI, then passes that choice to the callback.
 */
using Core.UI;
using Core.Data.Levels;
using Game.Data.Levels;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using System;

namespace UI.Kitchen
{
    public class DefeatPopup: Popup
    {
        [Header("DefeatPopup Settings")]
        [SerializeField]
        [Tooltip("Used to show visitor's result on a level.")]
        private GoalProgressBar         goalBar;
        [SerializeField]
        [Tooltip("Used to show level condition.")]
        private ConditionsBar           conditionBar;
        [SerializeField]
        [Tooltip("Used to show that the level goal failed.")]
        private Image                   goalFailedIcon;
        [SerializeField]
        [Tooltip("Used to show that the level condition failed.")]
        private Image                   conditionFailedIcon;

        private Action<bool> onDialogClosed;
        private bool userWantsTryAgain;

        protected override void InitUI()
        {
            onClosed += CallOnClosedAction;
        }

        private void CallOnClosedAction()
        {
            if(onDialogClosed != null)
                onDialogClosed(userWantsTryAgain);
        }

        public void UpdateUI(LevelParam<LevelGoalType> goal, int currentGoalValue, ConditionLevel conditionType, bool conditionFailed, Action<bool> onDialogClosed)
        {
            goalBar.type = goal.Type;
            goalBar.maxValue = goal.Parameter;
            // Set after maxValue, because the goal bar formats its text with the stored maximum.
            goalBar.value = currentGoalValue;

            conditionBar.type = conditionType;

            // Exactly one icon is shown: the goal icon when the condition held, and the condition
            // icon when it failed.
            goalFailedIcon.gameObject.SetActive(!conditionFailed);
            conditionFailedIcon.gameObject.SetActive(conditionFailed);

            this.onDialogClosed = onDialogClosed;
        }

        public void OnExitButtonClicked()
        {
            LeaveLevel(false);
        }

        public void OnTryAgainButtonClicked()
        {
            LeaveLevel(true);
        }

        private void LeaveLevel(bool userWantsTryAgain)
        {
            // Stored before Close so that the onClosed handler passes the right choice to the
            // callback.
            this.userWantsTryAgain = userWantsTryAgain;
            Close();
        }

        public override void OnEscapeButton()
        {
            LeaveLevel(false);
        }
    }
}
