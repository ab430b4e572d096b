/*
 * Runs the city screen's start-up once the city scene has been built, choosing what to show
 * depending on how the last level ended. Awake resumes the game, hides the version button and
 * starts the ambient music. The Start coroutine waits for the scene loader, reads the shared
 * LastResult to queue rewards, popups or notifications, and then resets LastResult. The
 * new-version check, the daily bonus from this path and any unfinished dialog are only handled
 * when no level was just completed. The completed-level path queues its own daily bonus instead.
 */
using Core;
using Core.Analytics.Metrica;
using Core.UI;
using DG.Tweening;
using Game;
using Game.Audio;
using Game.CityScene.Loading;
using Game.Profiles;
using Game.VersionChecker;
using System.Collections;
using UI.City.AttemtsRestore;
using UI.City.DailyBonus;
using UI.City.QuestBook;
using UI.City.Settings;
using UI.City.Store;
using UnityEngine;

namespace UI.City
{
    public class CityAutoBehaviour : BaseGameEntity
    {
        [SerializeField]
        CityHUD hud;
        [SerializeField, Tooltip("Used to know when scene is finish build and we can show UI")]
        ObjectsLoader citySceneLoader;

        /// <summary>
        /// Shortcut to the shared popup controller, read on each access.
        /// </summary>
        IPopupController popupController { get { return PopupController.main; } }

        void Awake()
        {
            PauseHandler.Resume();
            hud.SetVersionButtonActive(false);
            Singleton<KitchenSoundController>.main.PlayAmbientMusic(SoundPlayKeys.DEFAULT_THEME);
        }

        IEnumerator Start()
        {
            // Nothing is queued until the city objects exist, so popups and reward animations
            // never run over a half-built scene.
            yield return new WaitUntil(() => citySceneLoader.IsFinishBuildScene);

            // LastResult is read here, including EarnedCoins inside GetReward, before it is reset
            // on the next line; swapping the two lines would make every branch see the reset
            // state.
            bool isLevelCompleted = ScenarioAfterLevel();
            Singleton<GameState>.main.LastResult.Reset();
            if (!isLevelCompleted)
            {
                bool isReady = Singleton<GameState>.main.dailyBonusController.isDailyBonusReady;
                bool isFirstBonus = Singleton<GameState>.main.dailyBonusController.isFirstBonus;

                // A ready first bonus is skipped here; only later ready bonuses are queued
                // automatically.
                if (isReady && !isFirstBonus)
                {
                    PopupController.main.AddToQueue<DailyBonusPopup>("dailyBonus");
                }

                // Subscribed before the check coroutine starts, so a result raised on its first
                // step is still received; OnDestroy removes the handler.
                VersionCheckerHelper.CheckedVersionEvent += OnCheckAppVersion;
                StartCoroutine(VersionCheckerHelper.CheckNewVersion());

                TryStartNotFinishedDialog();
            }

            // The rate-us popup is offered on both paths, after the other popups have been queued.
            Singleton<GameState>.main.RateUs.TryShowPopup(popupController);
        }

        /// <summary>
        /// An empty or null saved dialog id means there is nothing to resume.
        /// </summary>
        void TryStartNotFinishedDialog()
        {
            string dialogId = Profile.main.notFinishDialog;

            if (string.IsNullOrEmpty(dialogId))
            {
                return;
            }

            Singleton<GameState>.main.dialogsController.ShowDialogAfterLoadGame(dialogId);
        }

        /// <summary>
        /// Returns true only for a completed level. Otherwise it queues the attempt-restore popup
        /// when no attempts are left, or sends a lose notice when a level was started but not
        /// completed. The zero-attempts case takes priority over the lose notice.
        /// </summary>
        bool ScenarioAfterLevel()
        {
            if (Singleton<GameState>.main.LastResult.IsLevelCompleted)
            {
                StartAfterCompletedLevel();
                return true;
            }
            else if (Profile.main.totalAttempts == 0)
            {
                popupController.AddToQueue<AttemptRestorePopup>();
            }
            else if (Singleton<GameState>.main.LastResult.LevelWasStarted)
            { 
                Notify("ATTEMPT_LOSE_LAST_LEVEL");
            }

            return false;
        }

        void StartAfterCompletedLevel()
        {
            // Uses the same rule as Start: a ready bonus that is not the first one.
            bool hasBonus = Singleton<GameState>.main.dailyBonusController.isDailyBonusReady &&
                !Singleton<GameState>.main.dailyBonusController.isFirstBonus;

            if (hasBonus)
            {
                PopupController.main.AddToQueue<DailyBonusPopup>("dailyBonus");
            }

            bool hasTasks = Singleton<GameState>.main.TasksController.IsClearProgress;

            if (hasTasks)
            {
                Singleton<GameState>.main.dialogsController.ShowFirstDialog();
            }

            // With a bonus or tasks pending, rewards are applied with the changes shown directly.
            // Otherwise they play as fly-in animations.
            GetReward(hasTasks || hasBonus);
        }

        /// <summary>
        /// Coins are always added first. needShowReward only decides whether the HUD counters
        /// update at once or after the coin and star animations.
        /// </summary>
        void GetReward(bool needShowReward )
        {
            UserResources.main.ChangeCurrencyAmount(Currency.Coins, Singleton<GameState>.main.LastResult.EarnedCoins, changesMustBeShown: needShowReward);
   
            if(needShowReward)
            {
                // Clearing invisibleStars lets CityHUD.SyncStars show the full star total straight
                // away. The zero-amount change keeps the total as it is and only passes the shown
                // flag.
                Singleton<GameState>.main.invisibleStars = 0;
                UserResources.main.ChangeCurrencyAmount(Currency.Stars, 0, changesMustBeShown: true);
            }
            else
            {
                // Coins are added without being shown, so the HUD only updates through the
                // USER_COINS_AMOUNT_CHANGED notice sent when the animation ends.
                popupController.effects.PlayCoinsEarnAnimation(Singleton<GameState>.main.LastResult.EarnedCoins, true, () => { Notify("USER_COINS_AMOUNT_CHANGED");});
                popupController.effects.PlayStarEarnAnimationAfterLevel(() => 
                {
                    // Each run of this callback hides one star fewer. For example, with 10 stars
                    // total and 3 invisible, the counter goes 7, 8, 9, 10.
                    --Singleton<GameState>.main.invisibleStars;
                    UserResources.main.ChangeCurrencyAmount(Currency.Stars, 0, changesMustBeShown: true);
                });
            }
        }
        
        void OnCheckAppVersion(VersionCheckerHelper.CheckVersionInfo obj)
        {
            // The update popup and the HUD version button are only enabled when the show checker
            // accepts this result.
            if (VersionCheckerHelper.VersionUpdateShowChecker.CanShow(obj))
            {
                popupController.AddToQueue<UpdateAppPopup>("updateApp");
                hud.SetVersionButtonActive(true);
            }
        }

        void OnDestroy() {
            VersionCheckerHelper.CheckedVersionEvent -= OnCheckAppVersion;
        }
    }
}
