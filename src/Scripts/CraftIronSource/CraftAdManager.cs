/*
 * Connects rewarded video ads to the game through the IAdGameManager interface. After the first
 * scene loads, a static method finds or creates a CraftAdManager and publishes a
 * VideoRewardManager built around it as AdManager. The component starts the IronSource SDK,
 * forwards pause state to it and hosts coroutines for the wrapper. VideoRewardManager listens to
 * the SDK's rewarded video events and tracks availability. It pauses kitchen sound while a video
 * plays and hands the result to the caller's callback one second later. CraftAdManager's own
 * IAdGameManager members answer from inspector values without contacting the SDK.
 */
using UnityEngine;
using System.Collections;
using System;
using Game.Audio;

namespace Scripts.CraftIronSource
{
    [RequireComponent(typeof(IronSourceEvents))]
    public class CraftAdManager : MonoBehaviour, IAdGameManager
    {
        #pragma warning disable // "оставьте свои предупреждения при себе"

        private static CraftAdManager _instance;

        [SerializeField]
        private string appKeyAndroid = "YOUR_ANDROID_APP_KEY";

        [SerializeField]
        private string appKeyiOS = "YOUR_IOS_APP_KEY";

        [SerializeField]
        [Tooltip("Reward for video")]
        private int _reward = 100;

        #region EditorOnly

        [Header("Editor Only")]

        [SerializeField]
        [Tooltip("Has fake reward video")]
        private bool _hasVideo;

        [SerializeField]
        [Tooltip("after show video callback result")]
        private bool _willBeSuccesfull;

        #endregion        

        [RuntimeInitializeOnLoadMethod]
        private static void InitAdAfterLoadScene()
        {
            if (_instance == null)
            {
                // An instance already in the loaded scene is used first; a new GameObject is
                // created only when none exists.
                _instance = GameObject.FindObjectOfType<CraftAdManager>();
            }

            if (_instance == null)
            {
                // Because of RequireComponent, AddComponent also attaches IronSourceEvents to the
                // new GameObject.
                _instance = new GameObject("AdManager").AddComponent<CraftAdManager>();
            }

            // Callers go through this wrapper. The component only supplies StartCoroutine for the
            // delayed callbacks.
            CraftAdManager.AdManager = new VideoRewardManager(_instance);
        }

        public static IAdGameManager AdManager { get; private set; }

        // Use this for initialization
        void Start()
        {
            IronSource.Agent.reportAppStarted();
            IronSourceConfig.Instance.setClientSideCallbacks(true);
            // Every platform other than the iPhone player, including the editor, uses the Android
            // key.
            var appKey = Application.platform == RuntimePlatform.IPhonePlayer ? appKeyiOS : appKeyAndroid;
            IronSource.Agent.init(appKey, IronSourceAdUnits.REWARDED_VIDEO);
        }

        /// <summary>
        /// Passes every pause and resume on to the SDK.
        /// </summary>
        void OnApplicationPause(bool isPaused) { IronSource.Agent.onApplicationPause(isPaused); }



        bool IAdGameManager.HasRewardVideo(VideoRewardPlacements ID)
        {
            // Returns the inspector flag for every placement without asking the SDK.
            return _hasVideo;
        }

        public event Action<bool> onVideoRewardReady
        {
            add
            {
                // The handler is called at once with true and is not stored, so removing it does
                // nothing and later availability changes never reach it.
                if (value != null)
                {
                    value.Invoke(true);
                }
            }

            remove
            {
            }
        }

        void IAdGameManager.PlayRewardVideo(VideoRewardPlacements ID, Action<RewardVideoResult> afterShowRewardVideo)
        {

            // Calls back immediately, with no delay, using _willBeSuccesfull and _reward from the
            // inspector.
            if (afterShowRewardVideo != null)
                afterShowRewardVideo.Invoke
                (
                    new RewardVideoResult
                    {
                        WasVideo = _willBeSuccesfull,
                        RewardAmmount = _reward
                    }
                );

        }
    }

    public struct RewardVideoResult
    {
        public bool WasVideo;
        public int RewardAmmount;
        /// <summary>
        /// This constructor sets RewardAmmount to zero. A rewarded result sets the amount
        /// afterwards through an object initializer.
        /// </summary>
        public RewardVideoResult(bool succesfull)
        {
            WasVideo = succesfull;
            RewardAmmount = 0;
        }

    }

    public class VideoRewardManager : IAdGameManager
    {
        /// <summary>
        /// Used only to run CallBackWait, because this manager is not a MonoBehaviour itself.
        /// </summary>
        private MonoBehaviour corotineObject;
        private bool _isVideoReady;
        private Action<RewardVideoResult> afterShowRewardPlacementVideo;

        public VideoRewardManager(MonoBehaviour corotineObject)
        {
            this.corotineObject = corotineObject;

            // Of the six handlers, only availability, rewarded and show failed contain logic; the
            // other three are empty.
            IronSourceEvents.onRewardedVideoAvailabilityChangedEvent += RewardedVideoAvailabilityChangedEvent;
            IronSourceEvents.onRewardedVideoAdClosedEvent += RewardedVideoAdClosedEvent;
            IronSourceEvents.onRewardedVideoAdStartedEvent += RewardedVideoAdStartedEvent;
            IronSourceEvents.onRewardedVideoAdEndedEvent += RewardedVideoAdEndedEvent;
            IronSourceEvents.onRewardedVideoAdRewardedEvent += RewardedVideoAdRewardedEvent;
            IronSourceEvents.onRewardedVideoAdShowFailedEvent += RewardedVideoAdShowFailedEvent;
        }

        bool IAdGameManager.HasRewardVideo(VideoRewardPlacements ID)
        {
            // A video counts as ready only when the last availability report was true and the
            // placement is not capped. The enum value's name is the placement name sent to the
            // SDK.
            return _isVideoReady && !IronSource.Agent.isRewardedVideoPlacementCapped(ID.ToString());
        }

        private RewardVideoResult _lasResult;

        public event Action<bool> onVideoRewardReady;
        void IAdGameManager.PlayRewardVideo(VideoRewardPlacements ID, Action<RewardVideoResult> afterShowRewardVideo)    
        {
            _lasResult.WasVideo = false;

            var placementName = ID.ToString();
            // Only the latest callback is kept, so a second call made before a result arrives
            // replaces the first.
            afterShowRewardPlacementVideo = afterShowRewardVideo;
            // The sound stays paused until CallHandler runs, which happens on a reward or on a
            // show failure with any code other than 509.
            KitchenSoundController.main.PauseWhileReward();
            IronSource.Agent.showRewardedVideo(placementName);       
        }

        private void RewardedVideoAvailabilityChangedEvent(bool avalaible)
        {
            _isVideoReady = avalaible;
            if (onVideoRewardReady != null)
            {
                onVideoRewardReady(avalaible);
            }
        }

        private void RewardedVideoAdRewardedEvent(IronSourcePlacement obj)
        {
            _lasResult = new RewardVideoResult(true)
            {
                RewardAmmount = obj.getRewardAmount()
            };
            
            CallHandler(_lasResult);
        }

        private void RewardedVideoAdShowFailedEvent(IronSourceError obj)
        {
            // With code 509, no result is reported: the callback stays stored and the sound stays
            // paused.
            if (obj.getCode() != 509)
            {
                CallHandler(new RewardVideoResult(false));
            }
        }

        private void RewardedVideoAdEndedEvent()
        {
            
        }

        private void RewardedVideoAdStartedEvent()
        {

        }

        private void RewardedVideoAdClosedEvent()
        {
            
        }

        private void CallHandler(RewardVideoResult result)
        {
            KitchenSoundController.main.UnPauseWhileReward();
            // The field is cleared before the callback is scheduled, so each stored callback runs
            // at most once even if several results arrive.
            var callback = afterShowRewardPlacementVideo;
            afterShowRewardPlacementVideo = null;
            if (callback != null)
                corotineObject.StartCoroutine(CallBackWait(callback, result));            
        }

        private IEnumerator CallBackWait(Action<RewardVideoResult> callback, RewardVideoResult result)
        {
            // Waits one second of scaled game time on the host component. Deactivating or
            // destroying its GameObject stops the wait, and then the callback never runs.
            yield return new WaitForSeconds(1f);
            callback.Invoke(result);
        }
    }
}
