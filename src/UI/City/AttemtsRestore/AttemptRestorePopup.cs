/*
 * A popup that shows the current attempt count, a regeneration time bar, an info line and two
 * restore options: one for a reward video and one for gems. InitUI hands the attempts controller,
 * ad manager and analytics to the two serializable helper objects and hooks the popup's open and
 * close events. On each opening, UpdateUI registers the popup with the attempts controller and
 * both helpers refresh their buttons. The helpers report back through IAttemtRestorePopUp: on
 * success a heart effect plays and the popup closes; on failure the popup closes and queues
 * follow-up popups.
 */
using UnityEngine;
using TMPro;
using Core;
using Core.Data;
using Game.Profiles;
using Game;
using DG.Tweening;
using Game.Attempts;
using Core.Analytics.Metrica;
using Core.UI;
using Scripts.CraftIronSource;
using UI.City.Store;
using UnityEngine.UI;

namespace UI.City.AttemtsRestore
{
    /// <summary>
    /// The popup that visualize information about attempts.
    /// </summary>
    public class AttemptRestorePopup : Core.UI.Popup, IAttemptsViewListener, ITimerListener, IAttemtRestorePopUp 
    {
        [Header("VideoAttemptsPopup Settings")]

        [SerializeField] private GameObject[] showItemsIfEmty;
        
        [SerializeField] private TimeBar timebar;
        /// <summary>
        /// The restore heart effect starts from the world position of this rect.
        /// </summary>
        [SerializeField] private RectTransform startPosition;
        [SerializeField] private TextMeshProUGUI heartsAmmount;
        [SerializeField] private TextMeshProUGUI _infoText;
        /// <summary>
        /// The top padding of this group changes with the attempts state; see PrepareWidget.
        /// </summary>
        [SerializeField] private VerticalLayoutGroup _layoutGroup;
        [SerializeField] private FreeForVideoRestore _freeRestore;
        [SerializeField] private ForGemsRestore _gemRestore;
        
        protected override void InitUI()
        {
            // The gem price comes from the first DAttemptRestore data record. Each OnInit call
            // adds a click listener to its helper's button.
            _freeRestore.OnInit(CraftAdManager.AdManager, this, Singleton<Game.GameState>.main.AttemptsController, MetricaAnalyticsManager.main);
            _gemRestore.OnInit(this, Singleton<Game.GameState>.main.AttemptsController, MetricaAnalyticsManager.main, DataManager.Data.First<DAttemptRestore>().Price);
            SetListenerActions();
        }

        private void SetListenerActions()
        {
            // The handlers run in subscription order on each opening: this popup's own UI is
            // updated first, then the video button, then the gem button.
            onStartOpened += UpdateUI;
            onStartOpened += _freeRestore.OnUpdateUI;
            onStartOpened += _gemRestore.OnUpdateUI;
            onClosed += () =>
            {
                // When no GameState instance exists, listener removal is skipped.
                if (Singleton<Game.GameState>.main != null)
                {
                    Singleton<Game.GameState>.main.AttemptsController.RemoveListener(this);
                }
            };
        }

        private void UpdateUI()
        {
            // This registers the popup with the attempts controller. The close handler set in
            // SetListenerActions removes it again.
            Singleton<Game.GameState>.main.AttemptsController.SetAttemptViewListener(this);
            var attempts = Profile.main.totalAttempts;
            var state = GetState(attempts);
            heartsAmmount.text = attempts.ToString();
            PrepareWidget(state);
            SetInfoText(state);
        }

        private enum AttemtsState
        {
            Full,
            NotFull,
            Emty
        }

        private void SetInfoText(AttemtsState state)
        {
            string locKey = null;
            // Only the empty state has its own message; the full and not-full states show the same
            // info key.
            if (state == AttemtsState.Emty)
            {
                locKey = "UI/ATTEMPTS_IS_OVER";
            }
            else
            {
                locKey = "UI/ATTEMTPS_FULL_INFO";
            }

            if (string.IsNullOrEmpty(locKey))
                return;
            
            _infoText.text = I2.Loc.LocalizationManager.GetTranslation(locKey);
        }

        private void PrepareWidget(AttemtsState state)
        {
            // The time bar is visible in both the empty and the not-full states.
            timebar.gameObject.SetActive(state != AttemtsState.Full);
            foreach (var item in showItemsIfEmty)
            {
                item.SetActive(state == AttemtsState.Emty);
            }

            // RectOffset takes left, right, top, bottom, so only the top padding changes. It is
            // zero when empty and -216 otherwise, which shifts the content up.
            if (state == AttemtsState.Emty)
            {
                _layoutGroup.padding = new RectOffset(0,0,0,0);
                return;
            }
            
            _layoutGroup.padding = new RectOffset(0,0,-216,0);
        }


        public void OnTimerTick(int minutes, int seconds)
        {
            if (timebar != null)
            {
                // Hours are always passed as zero, so only minutes and seconds reach the bar.
                // Ticks are ignored once the time bar reference is null.
                timebar.SetTime(0, minutes, seconds);
            }
        }

        public void SetTotalAttempts(int totalAttempts)
        {
            // Unlike UpdateUI, this refreshes only the count and the widgets; the info text keeps
            // whatever the last opening set.
            heartsAmmount.text = totalAttempts.ToString();
            PrepareWidget(GetState(totalAttempts));
        }

        private AttemtsState GetState(int attemtsCount)
        {
            // For example, 0 gives Emty, exactly Profile.MAX_ATTEMPTS gives Full, and any other
            // count, such as 2, gives NotFull.
            switch (attemtsCount)
            {
                case 0: return AttemtsState.Emty;
                case Profile.MAX_ATTEMPTS: return AttemtsState.Full;
                default: return AttemtsState.NotFull;
            }
        }

        public void SuccesFullRestoring(TweenCallback onDone)
        {
            // onDone is the controller's restore method, passed in by a helper, and it is handed
            // to the heart effect. The popup closes right away without waiting for the effect.
            Core.UI.PopupController.main.effects.RestoreHeartTween(startPosition.position, onDone);
            Close();
        }

        public void FailRestoringVideo()
        {
            Close();
            var message = Core.UI.PopupController.main.AddToQueue<MessagePopup>("message");
            message.UpdateUI("TRY_WATCH_REWARD_VIDEO_LATER", "LATER");
        }

        public void FailRestoringGems()
        {
            Close();
            // With a connection, the gem purchase popup is queued, followed by this popup again.
            // Without one, only a no-internet message is queued.
            if (Application.internetReachability != NetworkReachability.NotReachable)
            {
                PopupController.main.AddToQueue<FastGemBuyPopUp>();
                PopupController.main.AddToQueue<AttemptRestorePopup>();
            }
            else
            {
                var message = PopupController.main.AddToQueue<MessagePopup>();
                message.UpdateUI("NO_INTERNET", "", "OK");
            }
        }
    }

    /// <summary>
    /// Gem restore option. Its button and price label are set in the inspector, and it becomes
    /// usable only after OnInit.
    /// </summary>
    [System.Serializable]
    class ForGemsRestore : IAttemtRestore
    {
        private IAttemtRestorePopUp _popUp;
        private IRestoreAttemptsController _restore;
        
        [SerializeField] private Button _btn;
        [SerializeField] private TextMeshProUGUI _priceText;

        private MetricaAnalyticsManager _metrica;

        private int _priceRestore;
        public void OnInit(IAttemtRestorePopUp popup, IRestoreAttemptsController restore, MetricaAnalyticsManager metrica, int price)
        {
            _popUp = popup;
            _priceRestore = price;
            _metrica = metrica;
            _restore = restore;
            _btn.onClick.AddListener(Restore);
            _priceText.text = price.ToString();
        }

        public void Restore()
        {
            var userGems = UserResources.main.totalGems;
            // Having exactly the price is enough, so gems equal to the price buy the attempt.
            if (userGems >= _priceRestore)
            {
                BuyAttempts();
            }
            else
            {
                _popUp.FailRestoringGems();
            }
        }

        private void BuyAttempts()
        {
            // The price is deducted as a negative change before the restore is triggered. The
            // spend event goes through the static analytics instance, while the restore event uses
            // the injected one.
            UserResources.main.ChangeCurrencyAmount(Currency.Gem, -_priceRestore, true);
            MetricaAnalyticsManager.main.SendSpendGemsEvent(_priceRestore, "lives");
                
            _popUp.SuccesFullRestoring(_restore.RestoreAttemptForGems);    
            _metrica.SendRestoreLivesEvent(RestoreLives.gems);
        }

        public void OnUpdateUI()
        {
            // The gem button is shown only when no attempts are left.
            _btn.gameObject.SetActive(Profile.main.totalAttempts == 0);
        }
    }
    /// <summary>
    /// Reward video restore option. It plays an ad and restores an attempt only when the video was
    /// actually watched.
    /// </summary>
    [System.Serializable]
    class FreeForVideoRestore : IAttemtRestore
    {
        private IAdGameManager _adManager;
        private IAttemtRestorePopUp _popUp;
        private IRestoreAttemptsController _restore;
        private MetricaAnalyticsManager _metrica;
        
        [SerializeField] private Button _btn;
        [SerializeField] private Sprite _blueSprite, _graySprite;
        [SerializeField] private Image _btnImage;
        
        public void OnInit(IAdGameManager ad, IAttemtRestorePopUp popup, IRestoreAttemptsController restore, MetricaAnalyticsManager metrica)
        {
            _adManager = ad;
            _popUp = popup;
            _metrica = metrica;
            _restore = restore;
            _btn.onClick.AddListener(Restore);
        }

        public void Restore()
        {
            // A video is requested only while attempts are below the maximum; otherwise the click
            // does nothing.
            if (!Profile.main.IsFullAttempt)
            {
                _adManager.PlayRewardVideo(VideoRewardPlacements.RestoreAttempt, AfterShowVideoCallback);
            }
        }

        private void AfterShowVideoCallback(RewardVideoResult resultAdReward)
        {
            if (resultAdReward.WasVideo)
            {
                _popUp.SuccesFullRestoring(_restore.RestoreAttemtpForVideo);
                _metrica.SendVideoWatchedEvent(VideoReward.restoreLife);
                _metrica.SendRestoreLivesEvent(RestoreLives.video);
            }
            else
            {
                _popUp.FailRestoringVideo();
            }

            // This runs after both success and failure. It requires at least two missing attempts
            // and an available video. For example, a missing count of 2 with a video enables the
            // button, while a missing count of 1 disables it. It queries the static ad manager,
            // not the injected one.
            _btn.interactable = Profile.MAX_ATTEMPTS - Profile.main.totalAttempts > 1 && CraftAdManager.AdManager.HasRewardVideo(VideoRewardPlacements.RestoreAttempt);
        }

        public void OnUpdateUI()
        {
            // The button is visible only when the controller allows a video restore and no
            // attempts are left. Its sprite and Button.enabled then follow video availability.
            var isActive =_restore.CanRestoreForVideo && Profile.main.totalAttempts == 0;
            _btn.gameObject.SetActive(isActive);
            if (isActive)
            {
                var isAvailbleVideo = _adManager.HasRewardVideo(VideoRewardPlacements.RestoreAttempt);
                _btnImage.sprite = isAvailbleVideo ? _blueSprite : _graySprite;
                _btn.enabled = isAvailbleVideo;
            }
        }

    }
}
