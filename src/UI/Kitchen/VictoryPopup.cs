/*
 * The level victory popup. It shows the level income, optionally offers a rewarded video for extra
 * coins, and reports the video reward back when it closes. UpdateUI must be called before showing,
 * to set the income, the video button and the close callback. A watched video plays coins flying
 * into the income counter, which ends on the income plus the video reward. The popup also sends
 * open and closed notices.
 */
using Core.Analytics.Metrica;
using DG.Tweening;
using Scripts.CraftIronSource;
using static Scripts.CraftIronSource.CraftAdManager;
using System;
using System.Collections;
using Core.UI;
using UI.Kitchen.BoostersDialogs;
using UnityEngine;
using UnityEngine.UI;
using Core;
using Meta.Levels;

namespace UI.Kitchen
{
    public class VictoryPopup : Popup
    {
        [Header("VictoryPopup Settings")]
        [SerializeField, Tooltip("Used to show visitor income for a level.")]
        BE.TextMeshBENumber incomeField;
        [SerializeField, Tooltip("rewrd btn")]
        Button videoRewardBtn;
        [Tooltip("The prefab of the star for animation of spending coins.")]
        [SerializeField]
        GameObject coinsPrefab;
        [SerializeField, Tooltip("Parent transform for instantiate coin")]
        Transform parentCoin;
        [SerializeField]
        FlyVictoryCoinsEffect coinsFlyEffect;

        /// <summary>
        /// Reward from the last video result, passed to onDialogClosed. It stays 0 if no video
        /// result arrived.
        /// </summary>
        int videoCoinsReward;
        int originalReward;
        /// <summary>
        /// Set once a video request has started, so repeated taps do not start a second one.
        /// </summary>
        bool kostulRun;

        private Action<int> onDialogClosed;

        protected override void InitUI()
        {
            onStartOpened += () => { Notify("VICTORY_DIALOG_OPEN"); };
            onClosed += () => { Notify("VICTORY_DIALOG_CLOSED"); };
            // The close callback receives the video reward, not the total income.
            onClosed += CallOnClosedEvent;
        }

        void CallOnClosedEvent()
        {
            if (onDialogClosed != null)
            {
                onDialogClosed(videoCoinsReward);
            }
        }

        public void UpdateUI(int income, bool adsBtnEnable, Action<int> onDialogClosed)
        {
            // The video button shows only when ads are allowed for this call and a reward video is
            // available right now.
            if(adsBtnEnable)
            {
                bool isVideoAvalable = AdManager.HasRewardVideo(VideoRewardPlacements.AfterWinLevel);
                videoRewardBtn.gameObject.SetActive(isVideoAvalable);
            }
            else
            {
                videoRewardBtn.gameObject.SetActive(false);
            }

            // Kept so the last flying coin can set the counter to the exact total.
            originalReward = income;
            incomeField.Init(BE.BENumber.IncType.VALUE, "#########0", 0.0, int.MaxValue, income);

            this.onDialogClosed = onDialogClosed;
        }

        public void ShowRewardVideo()
        {
            if(kostulRun)
            {
                return;
            }
            
            StartCoroutine(Kostul());
        }

        IEnumerator Kostul()
        {
            kostulRun = true;
            
            // A short delay before the video request.
            yield return new WaitForSeconds(0.3f);

            AdManager.PlayRewardVideo(VideoRewardPlacements.AfterWinLevel, AfterShowRewardVideo);
        }

        void AfterShowRewardVideo(RewardVideoResult result)
        {
            videoCoinsReward = result.RewardAmmount;
            
            if (result.WasVideo)
            {
                videoRewardBtn.gameObject.SetActive(false);
                
                StartCoroutine(PlayCoinsEarnAnimation(result.RewardAmmount));
                
                MetricaAnalyticsManager.main.SendVideoWatchedEvent(VideoReward.lvlWinDoubleCoins);
            }
            else
            {
                // When no video was watched, a message popup is queued; its button calls this
                // popup's Close.
                var popup = PopupController.main.AddToQueue<MessagePopup>("message");
                popup.UpdateUI("TRY_WATCH_REWARD_VIDEO_LATER", "CLOSE", Close);
            }
        }

        IEnumerator PlayCoinsEarnAnimation(int coins)
        {
            // One coin per 10 reward, rounded up. For example, 25 gives 3 coins.
            int amountOfCoins = Mathf.CeilToInt(coins / 10.0f);

            // Every coin but the last adds coins / amountOfCoins with integer division. For 25,
            // two coins add 8 each, so the counter reaches 16 over the original.
            for (int delta = 0; delta < amountOfCoins - 1; delta++)
            {
                Transform newcoin = Instantiate(coinsPrefab, parentCoin).transform;

                Sequence seq = coinsFlyEffect.CreateCoinsTween(newcoin, () =>
                {
                    incomeField.ChangeDelta(coins / amountOfCoins);
                });

                seq.OnComplete(() =>
                {
                    Destroy(newcoin.gameObject);
                });

                yield return new WaitForSeconds(0.2f);
            }

            Transform lastcoin = Instantiate(coinsPrefab, parentCoin).transform;

            Sequence lastseq = coinsFlyEffect.CreateCoinsTween(lastcoin, () =>
            {
                // The last coin sets the exact total, absorbing any integer-division remainder.
                // With 0 or up to 10 coins of reward, this is the only coin, and the loop never
                // divides.
                incomeField.ChangeTo(coins + originalReward);
            });

            lastseq.OnComplete(() =>
            {
                Destroy(lastcoin.gameObject);
            });
        }
    }
}
