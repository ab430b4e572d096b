/*
 * Popup shown before a level starts; it extends LevelPopup, and a StartLevelPopupController
 * handles its boosters. Each time it starts opening, it refreshes an upgrade alert and sends
 * tutorial notifications for the boosters that are unlocked. An "upgrades" action leaves it for
 * the quest book or a message, then queues it again to return afterwards. The alert appears only
 * after level "5" is passed and at least one upgrade of the current kitchen meets every
 * recommendation rule.
 */
using System;
using Core.Data;
using Game.Boosters;
using Game.Kitchen.Upgrades.Data;
using TMPro;
using UI.City.QuestBook;
using UI.City.Store;
using UnityEngine;

namespace UI.City
{
    public class StartLevelPopup : LevelPopup
    {
        /// <summary>
        /// Level id that must be passed before the upgrade alert can be shown.
        /// </summary>
        private const string CAN_SHOW_RECOMENDED_BUBLE_LEVEL = "5";

        /// <summary>
        /// Inspector-set alert that shows or hides the upgrade notification and its translated
        /// text.
        /// </summary>
        [Serializable]
        private class RecomendedGradeVisualizer
        {
            [Tooltip("The notification of the new available upgrade.")] [SerializeField]
            private GameObject _upgradeAlert;
            [SerializeField] private TextMeshProUGUI _upgradeText;

            public void SetGradeName(bool hasRecomendedGrade)
            {
                if (hasRecomendedGrade)
                {
                    _upgradeAlert.SetActive(true);
                    _upgradeText.text = I2.Loc.LocalizationManager.GetTranslation("UI/UPGRADE_NOTIF");
                    StartApearAnimation();
                }
                else _upgradeAlert.SetActive(false);
            }

            private void StartApearAnimation()
            {
            }
        }

        [Tooltip("The notification of the new available upgrade.")]
        [SerializeField] 
        private RecomendedGradeVisualizer _gradeRecomended;

        protected override void InitUI()
        {
            base.InitUI();
            // Refresh runs first among the opening handlers, so the alert is set before the
            // opening notifications go out.
            onStartOpened += Refresh;
            onStartOpened += () => Notify("START_LEVEL_IS_OPENNING");
            onStartOpened += NotifyAboutUnlockedBoosters;
            onFullyOpened += () => Notify("START_LEVEL_OPENED");
            onClosed += () => Notify("START_LEVEL_CLOSED");
        }

        private void NotifyAboutUnlockedBoosters()
        {
            // Each booster that is not locked gets its own notification, so up to three can be
            // sent per opening.
            if (!Game.Profiles.Profile.main.IsBoosterLock(Booster.NeatCooking)) Notify("NEAT_COOKING_UNLOCKED");
            if (!Game.Profiles.Profile.main.IsBoosterLock(Booster.JazzBand)) Notify("JAZZ_BAND_UNLOCKED");
            if (!Game.Profiles.Profile.main.IsBoosterLock(Booster.MasterChef)) Notify("MASTER_CHEF_UNLOCKED");
        }


        public void UpdateUI(StartLevelPopupController behaviour)
        {
            // Resets the priority that OnShowUpgrades lowers before requeuing this popup.
            priority = 0;
            base.UpdateUI(behaviour);
        }

        public void OnShowUpgrades()
        {
            Close();

            // If upgrades are not yet available at this level, a message is queued instead of the
            // quest book.
            if (!Game.Profiles.Profile.main.UpgradesAvaibleByLevel)
                Core.UI.PopupController.main.AddToQueue<MessagePopup>("message")
                    .UpdateUI("QUEST_BOOK_UPGRADES_CLOSED_MESSAGE", "OK", null);
            else Core.UI.PopupController.main.AddToQueue<QuestBookPopup>("questbook").UpdateUI(QuestBookTabType.Upgrades, null, false);
            // The priority is set to the lowest int just before this popup is requeued, so it
            // returns behind what was queued above.
            priority = int.MinValue;
            Core.UI.PopupController.main.AddToQueue<StartLevelPopup>("startLevel");
        }


        private void Refresh()
        {
            var hasRecomendedGrade = GetFirstRecomendedGrade();
            _gradeRecomended.SetGradeName(hasRecomendedGrade);
        }

        private bool GetFirstRecomendedGrade()
        {
            // The predicate is checked only when the level gate passes; if no upgrade matches, the
            // result is null and the alert stays off.
            return Game.Profiles.Profile.main.CurrentLevelInfo.IsPassLockLevel(CAN_SHOW_RECOMENDED_BUBLE_LEVEL)
                   && DataManager.Data.First<DUpgrade>(UpgradeIsRecommended) != null;
        }

        /// <summary>
        /// An upgrade is recommended only when all of these hold: it has a recommended level, it
        /// belongs to the current level's kitchen, that level is passed, the player owns it at
        /// level 1 or above, it is below its top level, and its lock level is passed. Example: with
        /// upgrade.level 3, owning it at 1 qualifies, while owning it at 3 does not.
        /// </summary>
        private bool UpgradeIsRecommended(DUpgrade upgrade)
        {
            if (string.IsNullOrEmpty(upgrade.recommendedLevel)) return false;

            if (upgrade.kitchenName != Game.Profiles.Profile.main.CurrentLevelInfo.KitchenId) return false;

            var recomendedLevelOpened = Game.Profiles.Profile.main.CurrentLevelInfo.IsPassLockLevel(upgrade.recommendedLevel);
            var levelOfUpgrade = Game.Profiles.Profile.main.GetUpgradeLevel(upgrade.name, upgrade.kitchenName);
            var userAlreadyOpenedUpgrade = levelOfUpgrade > 0;
            var allreadyMax = levelOfUpgrade >= upgrade.level;
            var userAlreadyOpenedNextUpgrade =
                Game.Profiles.Profile.main.CurrentLevelInfo.IsPassLockLevel(upgrade.lockLevel);
            return recomendedLevelOpened && userAlreadyOpenedUpgrade && !allreadyMax && userAlreadyOpenedNextUpgrade;
        }
    }
}
