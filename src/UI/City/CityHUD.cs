/*
 * Keeps the city HUD counters for coins, gems and stars in step with the user's resources, and
 * routes HUD buttons to the popups they open. Counters are set up in Awake, refreshed through
 * message listeners and again whenever the HUD is enabled. SyncStars subtracts GameState's
 * invisibleStars so that stars still flying in an animation are not counted early. The play button
 * walks a chain: end-of-game check, kitchen unlock, then attempts check, ending in the start-level
 * or attempt-restore popup. A static CityHud exposes the live instance, set in Awake and cleared
 * in OnDestroy.
 */
using Core;
using Core.Analytics.Metrica;
using Core.UI;
using DG.Tweening;
using Game;
using Game.Profiles;
using UI.City.AttemtsRestore;
using UI.City.DailyBonus;
using UI.City.QuestBook;
using UI.City.Settings;
using UI.City.Store;
using UnityEngine;

namespace UI.City
{
    public class CityHUD : BaseGameEntity
    {
        [Header("User Resourses")]
        [SerializeField, Tooltip("Used to show the actual user stars amount.")]
        BE.BENumber coinsAmount;
        [SerializeField, Tooltip("Used to show the actual user crystals amount.")]
        BE.BENumber gemsAmount;
        [Tooltip("Used to show the actual stars ammount")]
        [SerializeField]
        BE.BENumber starsAmount;

        [SerializeField]
        GameObject newVersionButton;

        /// <summary>
        /// Points to the HUD created last and is null after it is destroyed, so callers must check
        /// for null.
        /// </summary>
        public static CityHUD CityHud { get; private set; }

        void Awake()
        {
            CityHud = this;
            Singleton<UIAnalyticsController>.main.AddScreen(transform);
            // Each counter shows whole numbers in the range 0 to int.MaxValue, starting from the
            // current stored total.
            gemsAmount.Init(BE.BENumber.IncType.VALUE, "#########0", 0.0, int.MaxValue, UserResources.main.totalGems);
            coinsAmount.Init(BE.BENumber.IncType.VALUE, "#########0", 0.0, int.MaxValue, UserResources.main.totalCoins);
            starsAmount.Init(BE.BENumber.IncType.VALUE, "#########0", 0.0, int.MaxValue, UserResources.main.totalStars);

            ListenTo("USER_COINS_AMOUNT_CHANGED", SyncCoins);
            ListenTo("USER_STARS_AMOUNT_CHANGED", SyncStars);
            ListenTo("USER_GEMS_AMOUNT_CHANGED", SyncGems);

            // Assumes a PlayButton exists among the children; without one this line would throw.
            GetComponentInChildren<PlayButton>().onClick += TryOpenStartLevelPopup;
        }

        void OnDestroy()
        {
            CityHud = null;
            Ignore("USER_COINS_AMOUNT_CHANGED", SyncCoins);
            Ignore("USER_STARS_AMOUNT_CHANGED", SyncStars);
            Ignore("USER_GEMS_AMOUNT_CHANGED", SyncGems);

            // The analytics singleton is checked because it may already be gone when the HUD is
            // destroyed.
            if (Singleton<UIAnalyticsController>.main != null)
            {
                Singleton<UIAnalyticsController>.main.CloseScreen(transform);
            }
        }

        /// <summary>
        /// Resyncs everything on enable, since change messages sent while the HUD was disabled may
        /// have been missed.
        /// </summary>
        void OnEnable()
        {
            SyncCoins();
            SyncStars();
            SyncGems();
            SyncDailyBonus();
        }

        void SyncCoins()
        {
            coinsAmount.ChangeTo(UserResources.main.totalCoins);
        }

        void SyncStars()
        {
            int totalStars = UserResources.main.totalStars;

            // For example, 12 stars with 5 invisible shows 7. The result is clamped so that more
            // invisible than owned shows 0, never a negative number.
            if(Singleton<GameState>.main.invisibleStars != 0)
            {
                totalStars = totalStars - Singleton<GameState>.main.invisibleStars;

                totalStars = Mathf.Max(totalStars, 0);
            }

            starsAmount.ChangeTo(totalStars);
        }

        /// <summary>
        /// Shows the stored total plus amount on one counter without changing the stored resources.
        /// Currencies other than these three are ignored. The next Sync call overwrites the value.
        /// </summary>
        public void FakeChangeCurrencyAmount(Currency type, int amount)
        {
            switch (type)
            {
                case Currency.Gem:
                    gemsAmount.ChangeTo(UserResources.main.totalGems + amount);
                    break;
                case Currency.Stars:
                    starsAmount.ChangeTo(UserResources.main.totalStars + amount);
                    break;
                case Currency.Coins:
                    coinsAmount.ChangeTo(UserResources.main.totalCoins + amount);
                    break;
            }
        }

        void SyncGems()
        {
            gemsAmount.ChangeTo(UserResources.main.totalGems);
        }

        void SyncDailyBonus()
        {
            // The search includes inactive children, because the timer may have been hidden
            // earlier. The timer shows only when IsPassLockLevel passes for "3".
            GetComponentInChildren<DailyBonusTimer>(true).gameObject.SetActive(Profile.main.CurrentLevelInfo.IsPassLockLevel("3"));
        }

        public void SetVersionButtonActive( bool isActive)
        {
            newVersionButton.SetActive(isActive);
        }

        public void OnOpenCoinsStore()
        {
            PopupController.main.AddToQueue<StorePopup>("store").UpdateUI(StorePageType.Coins);
        }

        public void OnOpenCrystalsStore()
        {
           PopupController.main.AddToQueue<StorePopup>("store").UpdateUI(StorePageType.Crystals);
        }

        /// <summary>
        /// The quest book, daily bonus and start-level popups use OpenOutOfQueue, while the stores,
        /// settings, attempts and end-game popups are added to the queue.
        /// </summary>
        public void OnOpenQuestBook()
        {
           PopupController.main.OpenOutOfQueue<QuestBookPopup>("questbook").UpdateUI(QuestBookTabType.Tasks);
        }

        public void OnOpenVideoAttempts()
        {
            PopupController.main.AddToQueue<AttemptRestorePopup>("videoAttempts");
        }

        public void OnOpenDailyBonus()
        {
            PopupController.main.OpenOutOfQueue<DailyBonusPopup>("dailyBonus");
        }

        public void OnOpenSettings()
        {
            PopupController.main.AddToQueue<SettingsPopup>("settings").UpdateUI(new SettingsBehavior());
        }

        /// <summary>
        /// Once every level is completed, the end-game popup replaces the start flow.
        /// </summary>
        public void TryOpenStartLevelPopup()
        {
            if (Profile.main.CurrentLevelInfo.IsAllLevelCompleted)
            {
                PopupController.main.AddToQueue<EndGamePopup>("endGame");
            }
            else
            {
                CheckIfNextLevelUnlocked();
            }
        }

        /// <summary>
        /// The current level's kitchen is unlocked on demand before the attempt check, so starting
        /// a level never hits a locked kitchen.
        /// </summary>
        void CheckIfNextLevelUnlocked() {
            string currLevelKitchen = Profile.main.CurrentLevelInfo.KitchenId;
            if (!Profile.main.IsUnlock(currLevelKitchen)) {
                Profile.main.UnlockKitchen(currLevelKitchen);
            }

            CheckIfUserHasEnoughAttempts();
        }

        void CheckIfUserHasEnoughAttempts() {
            // At least one attempt is needed to start; at zero, the restore popup is offered
            // instead.
            if(Profile.main.totalAttempts > 0) {
                PopupController.main.OpenOutOfQueue<StartLevelPopup>("startLevel").UpdateUI(new StartLevelPopupController());
            }
            else
            {
                PopupController.main.AddToQueue<AttemptRestorePopup>();
            }
        }
    }
}
