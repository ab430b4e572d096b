/*
 * Abstract level-start popup driven by an ILevelPopupBehavior. UpdateUI stores the behaviour,
 * fills the label, goal bar, timer icon and conditions bar, and syncs each booster button. Clicks
 * and the start button then go back through that behaviour, so UpdateUI must run first. Closing
 * always runs onClosedAction, which is hooked once in InitUI. Each exit path sets that action just
 * before calling Close: starting loads the level scene, and Escape runs the behaviour's reject
 * handler.
 */
using System;
using System.Collections.Generic;
using Core;
using Core.Analytics.Metrica;
using Core.UI;
using Game;
using Game.Boosters;
using Game.Profiles;
using I2.Loc;
using TMPro;
using UnityEngine;
using SceneLoader = Game.SceneLoader;

namespace UI
{
    public abstract class LevelPopup : Popup
    {
        [SerializeField] protected TextMeshProUGUI levelLabel;
        [SerializeField] protected GoalBar goalBar;
        [SerializeField] protected GameObject timeIcon;
        [SerializeField] protected ConditionsBar conditionsBar;
        [SerializeField] protected List<SelectableBoosterItem> boosterItems;

        protected ILevelPopupBehavior behaviour;
        protected Action onClosedAction;

        protected override void InitUI()
        {
            // Registered once. The closing path decides what runs by assigning onClosedAction
            // before Close.
            onClosed += CallClosedAction;
        }
        
        protected void CallClosedAction()
        {
            onClosedAction?.Invoke();
        }

        public virtual void UpdateUI(ILevelPopupBehavior behaviour)
        {
            this.behaviour = behaviour;

            levelLabel.text = behaviour.levelName;
            goalBar.type = behaviour.goalType;
            goalBar.maxValue = behaviour.goalMaxValue;
            timeIcon.SetActive(behaviour.isTimeIconEnabled);
            conditionsBar.type = behaviour.conditionType;

            SyncBoosters();
            
            // This clears any action left from an earlier showing, so a close with no chosen exit
            // does nothing extra.
            onClosedAction = null;
        }

        protected void SyncBoosters()
        {
            foreach (var item in boosterItems)
            {
                // A booster shows as in use when GameState's active status reports it, not from
                // the button's own state.
                bool ammountInUse = GameState.main.BoosterActiveStatus.Check(item.BoosterType);
                bool isRecommended = behaviour.IsBoosterRecommended(item.BoosterType);

                item.Sync(ammountInUse, isRecommended);
            }
        }

        /// <summary>
        /// Locked boosters ignore clicks. After the behaviour toggles the selection, the in-use
        /// flag is read back from GameState so the icon matches the real state. The
        /// "BOOSTER_SELECTED" notice fires only when the booster ends up active.
        /// </summary>
        public void OnBoosterClicked(SelectableBoosterItem clickedItem)
        {
            if (Profile.main.IsBoosterLock(clickedItem.BoosterType))
                return;

            behaviour.BoosterSelected(clickedItem.BoosterType);

            var currUseItem = GameState.main.BoosterActiveStatus.Check(clickedItem.BoosterType);
            clickedItem.inUse = currUseItem;

            if (currUseItem)
                Notify("BOOSTER_SELECTED");
        }

        public void OnStartLevel()
        {
            // This must be set before Close, because the close handler invokes it and so starts
            // the scene load.
            onClosedAction = SceneLoader.LoadLevelScene;
            Notify("LEVEL_START");
            MetricaAnalyticsManager.main.levelAnalyticsSender.SendStartLevelEvent(behaviour.GetMetricaLevelData());
            Close();
        }

        #region input mechanics
        public override void OnEscapeButton()
        {
            // Escape closes without starting the level; the behaviour's reject handler runs after
            // the popup closes.
            onClosedAction = behaviour.OnReject;
            Close();
        }
        #endregion
    }
}
