/*
 * Quest-book tab that pages through upgrade pages, one per kitchen. Init adds a numbered label and
 * upgrade fields to every page, and UpdateUI clears the new-upgrades flag and jumps to the current
 * kitchen's page. The previous and next buttons step one page at a time. Next is enabled only when
 * a following page exists and its kitchen is unlocked.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace UI.City.Upgrades
{
	public class UpgradesTab : UI.City.QuestBook.QuestBookTab
	{
		[SerializeField] private List<UpgradesPage> kitchenPages;
		[SerializeField] private Button previousPageButton;
		[SerializeField] private Button nextPageButton;
		[SerializeField] private UpgradeField upgradeFieldPrefab;
		[SerializeField] private UpgradesPageNumber pageNumberPrefab;
		[SerializeField] private Transform pageNumbersParent;

		private int currentPageNumber;

		public override void Init()
		{
			previousPageButton.onClick.AddListener(OnPreviousPage);
			nextPageButton.onClick.AddListener(OnNextPage);

			for (int i = 0; i < kitchenPages.Count; i++)
			{
				var pageNumberUI = Instantiate(pageNumberPrefab, pageNumbersParent);
				// Labels start at 1, so the first page shows 1.
				pageNumberUI.SetNumber(i + 1);
				kitchenPages[i].SetPageNumber(pageNumberUI);
				kitchenPages[i].CreateUpgradeFields(upgradeFieldPrefab);
			}
		}

		protected override void UpdateUI(bool isNeedUpdate)
		{
			Game.Profiles.Profile.main.SetNoNewUpgrades();
			var currentKitchenId = Game.Profiles.Profile.main.CurrentLevelInfo.KitchenId;
			var pageNumber = kitchenPages.FindIndex(p => p.kitchenId == currentKitchenId);
			// The page shown last is closed before another opens. If no page matches the current
			// kitchen, the same page is reopened.
			kitchenPages[currentPageNumber].Close();
			OpenPage(pageNumber == -1 ? currentPageNumber : pageNumber);
		}

		private void OnPreviousPage()
		{
			kitchenPages[currentPageNumber].Close();
			OpenPage(currentPageNumber - 1);
		}

		private void OnNextPage()
		{
			kitchenPages[currentPageNumber].Close();
			OpenPage(currentPageNumber + 1);
		}

		private void OpenPage(int pageNumber)
		{
			kitchenPages[pageNumber].Open();
			previousPageButton.interactable = pageNumber > 0;
			nextPageButton.interactable = CheckInteractableNextPageBtn(pageNumber);
			currentPageNumber = pageNumber;
		}

		public override void UpdateAlert()
		{
			// The tab button shows an alert while the profile has new upgrades, and UpdateUI
			// clears that flag.
			button.UpdateAlert(Game.Profiles.Profile.main.hasNewUpgrades);
		}

		/// <summary>
		/// For example, with three pages, index 2 disables next, while index 1 enables it only if
		/// the kitchen of page 2 is unlocked.
		/// </summary>
		private bool CheckInteractableNextPageBtn(int currentPage)
		{
			if (currentPage == kitchenPages.Count - 1)
				return false;
			return Game.Profiles.Profile.main.IsUnlock(kitchenPages[currentPage + 1].kitchenId);
		}
	}
}
