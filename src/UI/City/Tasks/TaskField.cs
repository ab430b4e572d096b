/*
 * Row view for one quest task. UpdateUI stores the task and a click handler, then hands this view
 * to the task's conditions and reward so they can fill its fields. CompleteTask and the timer-done
 * button both pass the stored task back through the handler. For customization tasks,
 * SetupTimerForTask swaps the complete button for a timer countdown or a done button. The
 * remaining methods run star and slide-out animations driven by the list owning the row.
 */
using System;
using UnityEngine;
using TMPro;
using UI.Animations;
using DG.Tweening;
using Game.CityScene.Customization;
using Game.Profiles;
using Game.Tasks;
using Core.Data;
using Game.Timing;
using I2.Loc;
using Game.Tasks.UI;
using UnityEngine.UI;
using GameKit;

namespace UI.City.Tasks
{
	public class TaskField : Core.BaseGameEntity, ITaskView, IDatable<ITask>
	{
		[SerializeField] private CheckMarkAnimation _checkMarkAnimation;
		[SerializeField] private TextMeshProUGUI nameField;
		[SerializeField] private TextMeshProUGUI starPrice;
		[SerializeField] private TaskRewardTextField rewradField;
		[SerializeField] private GameObject CompleteTastBtn;
		[SerializeField] private GameObject TimerText;
		[SerializeField] private GameObject TimerBtn;
		[SerializeField] private GameObject TimerDoneBtn;

		[SerializeField] private Transform _starTransform;

		[SerializeField] private FlyAndFadeAnimation _EarnStarAnimation;


		private ITask task;

		private Action<ITask> _clikOnTask;

		public ITask CurrentData => task;

		public void UpdateUI(ITask task, Action<ITask> clickHandler, bool showCompleteBtn)
		{
			// The task and handler are stored first, so any callback fired during the
			// visualization below already sees them.
			this.task = task;
			this._clikOnTask = clickHandler;
			nameField.text = LocalizationManager.GetTranslation("Quests/" + task.name);
			task.VisualizeConditions(this);
			task.Reward.Visualize(this);
			SetupTimerForTask();

			// Hiding runs after the timer setup, so showCompleteBtn false overrides any timer
			// buttons it turned on.
			if (!showCompleteBtn)
			{
				HideCompleteBtn();
			}
		}

		public void CompleteTask()
		{
			_clikOnTask?.Invoke(task);
		}

		private void HideCompleteBtn()
		{
			CompleteTastBtn.SetActive(false);
			TimerText.SetActive(false);
			TimerDoneBtn.SetActive(false);
			TimerBtn.SetActive(false);
		}

		public void ShowCompleteBtn()
		{
			CompleteTastBtn.transform.localScale = Vector3.zero;
			CompleteTastBtn.transform.DOScale(Vector3.one, 1).SetEase(Ease.InOutBounce);
			CompleteTastBtn.SetActive(true);
		}

		private void SetupTimerForTask()
		{
			// With no customization IDs, the buttons keep whatever state they already had.
			if (task.CustomizeID == null) return;
			// The first customization in timer state decides the UI. For IDs [a, b], where only b
			// is timing, b's timer is used and the loop stops.
			for (var i = 0; i < task.CustomizeID.Count; i++)
			{
				var customization = DataManager.Data.ById<DCustomization>(task.CustomizeID[i]);
				var isTimerState =
					CustomizationController.main.HasTimeToState(customization);
				var objectID = CustomizationController.main.ObjectIdFromCustomization(customization);
				// Timers are looked up by object ID plus "_Timer".
				var timer = InGameTimers.main.GetTimer(objectID + "_Timer");
				if (isTimerState)
				{

					CompleteTastBtn.SetActive(false);
					TimerText.SetActive(false);
					TimerDoneBtn.SetActive(false);
					TimerBtn.SetActive(false);

					// If no timer exists, all four buttons stay hidden.
					if (timer != null)
					{
						if (timer.elapsed)
						{
							// Listeners are cleared before adding, so a row updated several times
							// does not stack handlers.
							TimerDoneBtn.GetComponent<Button>().onClick.RemoveAllListeners();
							TimerDoneBtn.GetComponent<Button>().onClick.AddListener(OnTimerDone);
							TimerDoneBtn.SetActive(true);
						}
						else
						{
							TimerText.SetActive(true);
							// This shows seconds left, for example "42s". It is set once per
							// UpdateUI and not ticked here.
							TimerText.GetComponent<TextMeshProUGUI>().text = timer.secondsToEnd + "s";
							TimerBtn.GetComponent<Button>().onClick.RemoveAllListeners();
							TimerBtn.GetComponent<Button>().onClick.AddListener(OnTimerBtn);
							TimerBtn.SetActive(true);
							TimerBtn.GetComponentInChildren<TextMeshProUGUI>().text = "100";
						}
					}

					break;
				}
			}
		}

		private void OnTimerDone()
		{
			_clikOnTask?.Invoke(task);
		}

		private void OnTimerBtn()
		{

		}



		public void SetStarPrice(string priceString)
		{
			starPrice.text = priceString;
		}

		public void ShowCurrencyReward(Currency currencyType, string rewardAmountString)
		{
			rewradField.gameObject.SetActive(true);
			rewradField.Initialize(currencyType, rewardAmountString);
		}

		public void ClearReward()
		{
			rewradField.gameObject.SetActive(false);
		}

		public void PlayEarnTaskAnimation()
		{
			// The star cost is shown as a spend, so a StarPrice of 5 shows "-5".
			_EarnStarAnimation.Play("-" + this.task.StarPrice, 1f);
		}

		public void PlayCloseAnimation(float duration, Action afterCheckMark, TweenCallback onComplete)
		{
			// The slide-out is appended to the caller's callback, so the caller's code runs first
			// once the check mark finishes.
			afterCheckMark += () => AfterPlayCheckMark(duration, onComplete);
			_checkMarkAnimation.Play(afterCheckMark);
		}

		private void AfterPlayCheckMark(float duration, TweenCallback onComplete)
		{
			RectTransform mrTransform = GetComponent<RectTransform>();
			// For a duration of 1, the row nudges 45 units right over 0.2 seconds, then slides
			// over 0.8 seconds to minus its own width. onComplete fires after both.
			var firstPartDuration = duration * .2f;
			var secondPartDuration = duration - firstPartDuration;
			var firstMoving = mrTransform.DOAnchorPosX(mrTransform.anchoredPosition.x + 45, firstPartDuration, false);

			var secondMoving = mrTransform.DOAnchorPosX(-mrTransform.sizeDelta.x, secondPartDuration, false);

			var animationSequence = DOTween.Sequence().Append(firstMoving).Append(secondMoving)
				.OnComplete(onComplete);
		}

		public void GetStarAnimation()
		{
			// The complete button and timer buttons are hidden only when the star effect finishes.
			Core.UI.PopupController.main.effects.PlayStarСonsumptionAnimation(HideCompleteBtn, _starTransform.position);
		}

		public void SetParentForAnim(Transform parentForStarEarnAnimation)
		{
			_EarnStarAnimation.ParentTrns = parentForStarEarnAnimation;
		}
	}
}
