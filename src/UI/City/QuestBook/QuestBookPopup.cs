/*
 * Runs a tabbed quest book popup. InitUI must run first: it hooks open and close notifications,
 * subscribes to task clicks from the Tasks tab, has the creator build one button per tab and gives
 * each button its click handler, then initialises every tab. UpdateUI refreshes tab alerts and the
 * restaurant header, opens the requested tab and stores a one-shot close callback tagged with that
 * tab's index. currentTabNumber is the shared state. It is -1 until a tab opens, and OnOpenTab
 * always closes the previous tab before opening the next. On close, every tab is shut, and the
 * stored callback runs only if the tab it was tagged with is still the current one.
 */
using System.Collections.Generic;
using Game;
using Game.Profiles;
using Game.Tasks;
using UnityEngine;
using UnityEngine.UI;
using Core.UI;
using I2.Loc;
using System;
using System.Linq;
using TMPro;
using UI.City.AttemtsRestore;
using UI.City.Tasks;
using UnityEngine.Events;
using Game.Kitchen;

namespace UI.City.QuestBook
{
	public class QuestBookPopup : Popup
	{
		#region PUBLIC_FIELDS

		#endregion

		#region CLASS_METHODS

		protected override void InitUI()
		{
			// The order matters. The tab buttons must exist before any tab opens or gets a click
			// action, because a tab reaches its button only through SetButton, which the creator
			// calls.
			SetActions();
			SetTasksTabHandler();
			InitializeTabButtons();
			InitializeTabs();
		}

		private void SetActions()
		{
			onFullyOpened += () => { Notify("QUESTBOOK_OPENED"); };
			onClosed += () => { Notify("QUESTBOOK_CLOSED"); };
			onClosed += CallClosedAction;
		}

		private void CallClosedAction()
		{
			CloseAllTabs();

			// The stored pair is copied and cleared before it runs, so it fires at most once per
			// UpdateUI. If the callback calls UpdateUI again, the new pair it stores survives.
			var closeAction = onCloseAction;
			onCloseAction = default(KeyValuePair<int, Action>);
			// For example, the book opens on tab 2 with a callback and the player switches to tab
			// 0. The key 2 no longer matches 0, so the callback is dropped.
			if (closeAction.Value != null && currentTabNumber == closeAction.Key)
			{
				closeAction.Value();
			}
		}

		private void SetTasksTabHandler()
		{
			// The list must hold a Tasks tab that is a TasksTab. Otherwise First throws, or the
			// cast yields null and the subscription fails.
			var taskTab = tabs.First(t => t.type == QuestBookTabType.Tasks) as TasksTab;
			taskTab.OnClickTaskHandler += OnClickCompleteTask;
		}

		private void InitializeTabButtons()
		{
			tabButtonsCreator.Instantiate(tabs);
			for (var i = 0; i < tabs.Count; i++)
			{
				tabs[i].SetButtonAction(GetBtnHandler(tabs[i].type));
			}
		}

		/// <summary>
		/// The Upgrades button opens its tab only when the profile flag allows it, and otherwise
		/// queues a message popup. Any type not listed throws when the buttons are built.
		/// </summary>
		private UnityAction GetBtnHandler(QuestBookTabType type)
		{
			switch (type)
			{
				case QuestBookTabType.Upgrades:
					return () =>
					{
						if (!Profile.main.UpgradesAvaibleByLevel)
						{
							PopupController.main.AddToQueue<MessagePopup>("message")
								.UpdateUI("QUEST_BOOK_UPGRADES_CLOSED_MESSAGE", "OK");
						}
						else
						{
							OnOpenTab(type);
						}
					};
				case QuestBookTabType.Tasks:
				case QuestBookTabType.DailyTasks:
				case QuestBookTabType.Mail:
				return () => { OnOpenTab(type); };
				default:
					throw new ArgumentOutOfRangeException(nameof(type), type, null);
			}
		}

		private void InitializeTabs()
		{
			foreach (var tab in tabs)
			{
				tab.Init();
			}
		}

		private void CloseAllTabs()
		{
			foreach (var tab in tabs)
			{
				tab.Close();
			}
		}

		public void UpdateUI(QuestBookTabType tabType, Action onCloseAction, bool isNeedUpdate = false)
		{
			_isNeedUpdate = isNeedUpdate;

			UpdateAlerts();
			UpdateRestaurant();
			OnOpenTab(tabType);
			// The key is read after OnOpenTab, so it is the index actually opened, which includes
			// the fallback to 0.
			this.onCloseAction = new KeyValuePair<int, Action>(currentTabNumber, onCloseAction);
		}

		/// <summary>
		/// This overload leaves alerts, the restaurant header and any stored close callback
		/// untouched.
		/// </summary>
		public void UpdateUI(QuestBookTabType tabType)
		{
			_isNeedUpdate = false;
			OnOpenTab(tabType);
		}

		private void UpdateAlerts()
		{
			foreach (var tab in tabs)
			{
				tab.UpdateAlert();
			}
		}

		private void UpdateRestaurant()
		{
			var currentKitchenName = Profile.main.GetLastUnlockKitchen();
			var kitchenData = GameState.main.GetKitchenUIData(currentKitchenName);
            restaurantImage.sprite = kitchenData.questBookSprite;
			restaurantName.text =
				LocalizationManager.GetTranslation(kitchenData.kitchenNameLocalizeKey);
		}

		private void OnOpenTab(QuestBookTabType tabType)
		{
			// An unknown type falls back to the first tab instead of failing.
			var tabNumber = tabs.FindIndex(t => t.type == tabType);
			OnOpenTab(tabNumber != -1 ? tabNumber : 0);

			if (tabType == QuestBookTabType.Tasks)
			{
				// Opening the Tasks tab also closes any open "startLevel" popup.
				PopupController.main.Close("startLevel");
			}
		}

		/// <summary>
		/// Choosing the tab that is already current closes it and opens it again, which reruns its
		/// UpdateUI.
		/// </summary>
		private void OnOpenTab(int tabNumber)
		{

			if (currentTabNumber != -1)
			{
				tabs[currentTabNumber].Close();
			}

			tabs[tabNumber].Open(_isNeedUpdate);
			currentTabNumber = tabNumber;
		}

		/// <summary>
		/// Clicking a task always closes the book, as long as the book is still active, whichever
		/// branch TryCompleteTask took.
		/// </summary>
		private void OnClickCompleteTask(ITask task)
		{

			TryCompleteTask(task);
			if (gameObject.activeInHierarchy)
			{
				Close();
			}
		}

		private void TryCompleteTask(ITask task)
		{

			// There are three outcomes. The task completes if it can, a start-level popup opens if
			// attempts remain, and otherwise the attempt-restore popup is queued.
			if (task.CanBeCompleted())
			{
				GameState.main.TasksController.CompleteTask(task);
			}
			else if (Profile.main.totalAttempts > 0)
			{
				PopupController.main.OpenOutOfQueue<StartLevelPopup>("startLevel")
									.UpdateUI(new StartLevelPopupController());
			}
			else
			{

				PopupController.main.AddToQueue<AttemptRestorePopup>();
			}
		}
		#endregion

		#region PRIVATE_METHODS

		#endregion

		#region PRIVATE_FIELDS

		/// <summary>
		/// -1 means no tab has been opened yet, so OnOpenTab has nothing to close.
		/// </summary>
		private int currentTabNumber = -1;
		private bool _isNeedUpdate = false;

		[Header("QuestBookPopup Settings"), Tooltip("The name of current restaurant.")]
		[SerializeField] private TextMeshProUGUI restaurantName;
		[Tooltip("The image of current restaurant.")]
		[SerializeField] private Image restaurantImage;
		[Tooltip("The list of all available tabs in the questbook popup.")]
		[SerializeField] private List<QuestBookTab> tabs;
		[SerializeField] private QuestBookTabButtonsCreator tabButtonsCreator;
		/// <summary>
		/// The key is the tab index that was current when the callback was stored. The value is the
		/// callback itself.
		/// </summary>
		private KeyValuePair<int, Action> onCloseAction;

		#endregion
	}
}
