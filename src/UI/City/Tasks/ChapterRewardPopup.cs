/*
 * Popup that reveals a chapter reward. UpdateUI must be called before opening: it stores the
 * reward, hides every visual part, and sets the amount text and icon by reward type. Touch input
 * is blocked from the moment opening starts. Once fully open, the header scales in and a shared
 * effect moves the reward box between startPos and endPos. When the effect finishes,
 * RewardAnimation spins the background, pulses the box, then swaps it for the fading-in reward
 * icon, amount and tap hint and releases the touch block. Closing kills the looping spin, clears
 * the reward and releases the block as well, so an early close never leaves input locked.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using DG.Tweening;
using Game.Boosters;
using Game.Profiles;
using Game.Rewards;
  
namespace UI.City.Tasks
{
    public class ChapterRewardPopup : Core.UI.Popup
    {
        [Header("ChapterRewardPopup Settings")]
        [SerializeField] private RectTransform header;
        [SerializeField] private TextMeshProUGUI tapToContinue;
        [SerializeField] private TextMeshProUGUI amount;
        [SerializeField] private Image rewardBoxIcon;
        [SerializeField] private RectTransform backAnim;
        [SerializeField] private Image rewardIcon;
        [SerializeField] private Transform startPos;
        [SerializeField] private Transform endPos;
        
        private Tween backAnimTween;
        private DReward reward;

        protected override void InitUI()
        {
            onStartOpened += () => { Core.UI.PopupController.main.blockUITouch = true; };
            onFullyOpened += StartVisualize;
            onClosed += CallClosedAction;
        }

        private void StartVisualize()
        {
            backAnim.transform.localRotation = Quaternion.identity;
            rewardBoxIcon.gameObject.SetActive(true);
            header.transform.DOScale(Vector3.one, 2f).SetEase(Ease.InBounce);
            
            Core.UI.PopupController.main.effects.PlayChapterRewardAnimation(() =>
                                                   {
                                                       // Unity cannot start a coroutine on an inactive
                                                       // object. If the popup has already closed, only the
                                                       // touch block is released.
                                                       if (gameObject.activeSelf)
                                                       {
                                                           StartCoroutine(RewardAnimation());
                                                       }
                                                       else
                                                       {
                                                           Core.UI.PopupController.main.blockUITouch = false;
                                                       }
                                                   },
                                               rewardBoxIcon.rectTransform.parent,
                                               rewardBoxIcon.rectTransform, startPos.position,
                                               endPos.position);
        }

        private void CallClosedAction()
        {
            // This reads reward on close, so UpdateUI must have run first. The currency name is
            // parsed case-insensitively, as in UpdateUI.
            if (reward.type == RewardType.Currency)
            {
                var currencyReward = (Currency)Enum.Parse(typeof(Currency), reward.subType, true);
                UserResources.main.ChangeCurrencyAmount(currencyReward, 0);
            }
            reward = null;
            
            if(backAnimTween != null)
                backAnimTween.Kill(true);
            backAnimTween = null;
            Core.UI.PopupController.main.blockUITouch = false;
            
        }

        public void UpdateUI(DReward reward, Sprite icon)
        {
            this.reward = reward;
            
            rewardBoxIcon.gameObject.SetActive(false);
            rewardBoxIcon.sprite = icon;
            rewardIcon.gameObject.SetActive(false);
            amount.gameObject.SetActive(false);
            backAnim.gameObject.SetActive(false);
            tapToContinue.gameObject.SetActive(false);
            
            // Currency shows the bare amount, and its icon key is the lower-cased name. Booster
            // shows "x" plus the amount, so 3 becomes "x3"; it is parsed case-sensitively and uses
            // the exact name as key. Any other type keeps the previous text and icon.
            switch (reward.type)
            {
                case RewardType.Currency:
                    amount.text = reward.amount.ToString();
                    var currencyReward = (Currency)Enum.Parse(typeof(Currency), reward.subType, true);
                    rewardIcon.sprite = Core.Singleton<IconsCollectionProvider>.main.GetIcon(
                        IconsCollectionProvider.IconType.DailyBonus, currencyReward.ToString().ToLower());
                    break;
                
                case RewardType.Booster:
                    amount.text = "x" + reward.amount;
                    var boosterReward = (Booster)Enum.Parse(typeof(Booster), reward.subType);
                    rewardIcon.sprite = Core.Singleton<IconsCollectionProvider>.main.GetIcon(
                        IconsCollectionProvider.IconType.DailyBonus, boosterReward.ToString());
                    break;
            }
        }

        private IEnumerator RewardAnimation()
        {
            backAnim.gameObject.SetActive(true);
            // This is a 360-degree turn over 6 seconds. Loops of -1 with Yoyo repeat it back and
            // forth until CallClosedAction kills it.
            backAnimTween = backAnim.DOLocalRotate(new Vector3(0f, 0f, 360), 6f, RotateMode.FastBeyond360)
                .SetLoops(-1, LoopType.Yoyo);
            var sequence = DOTween.Sequence();
            // The box scales up for 0.5 seconds and down for 0.5 seconds, which is the 1 second
            // the coroutine waits below before swapping in the reward icon.
            var upScale = rewardBoxIcon.transform.DOScale(new Vector3(1.2f, 1.2f, 1.2f), 0.5f);
            var downScale = rewardBoxIcon.transform.DOScale(new Vector3(1f, 1f, 1f), 0.5f);
            sequence.Append(upScale).SetEase(Ease.InBounce);
            sequence.Append(downScale).SetEase(Ease.OutBounce);
            sequence.Play();
            yield return new WaitForSeconds(1f);

            rewardBoxIcon.gameObject.SetActive(false);
            // The alpha is zeroed before the icon is enabled, so the 0.5 second DOFade runs from
            // invisible to fully opaque without a flash.
            rewardIcon.color = new Color(rewardIcon.color.r, rewardIcon.color.g, rewardIcon.color.b, 0);
            rewardIcon.gameObject.SetActive(true);
            rewardIcon.DOFade(1, 0.5f);
            rewardIcon.SetNativeSize();
            amount.gameObject.SetActive(true);
            CreateBackgroundButton();
            tapToContinue.gameObject.SetActive(true);
            // Releasing input here, after the tap hint appears, lets the player dismiss the popup
            // only once the reveal is done.
            Core.UI.PopupController.main.blockUITouch = false;
        }
    }
}
