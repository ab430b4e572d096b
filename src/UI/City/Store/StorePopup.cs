/*
 * Tabbed store popup. InitUI builds every page in list order and wires one button per page, so
 * pagesButtons must match pages index for index. UpdateUI opens a requested page type and keeps an
 * optional callback, which runs on close only if the player is still on the page it was opened on.
 * While enabled, the popup listens for failed purchases and queues a cancellation popup. It also
 * acts as the slot controller, showing booster info and switching to the gems page.
 */
using System;
using System.Collections.Generic;
using Core.UI;
using I2.Loc;
using UnityEngine;
using UnityEngine.UI;
using Core;

namespace UI.City.Store
{
	public class StorePopup : Popup, IStorePopupController
	{
		[Header("StorePopup Settings")]
		[Tooltip("The list of all pages in the store.")]
		[SerializeField]
		private List<StorePage> pages;
		[Tooltip("The list of all image of buttons that open pages in the store.")]
		[SerializeField]
		private List<Image> pagesButtons;
		[Tooltip("The sprite of page button in active state.")]
		[SerializeField]
		private Sprite activePageButtonSprite;
		[Tooltip("The sprite of page button in inactive state.")]
		[SerializeField]
		private Sprite inactivePageButtonSprite;
		[Tooltip("The ctystal icon for store info popup.")]
		[SerializeField]
		private Sprite crystalInfoSprite;

		private int currentPageNumber;
		private KeyValuePair<int, Action> onCloseAction;

		protected override void InitUI()
		{
			InitializePages();
			// Removing before adding keeps a single subscription if InitUI runs again.
			onClosed -= CallClosedAction;
			onClosed += CallClosedAction;
		}

		private void InitializePages()
		{
			for (int i = 0; i < pages.Count; i++)
			{
				pages[i].CreateSlots();
				pages[i].InitializeSlots(this);
				InitializePageButton(i);

				pages[i].TryUpdateSlots();
			}
		}

		private void InitializePageButton(int index)
		{
			var btn = pagesButtons[index].GetComponent<Button>();
			if (!pages[index].isAvailable)
			{
				btn.interactable = false;
			}
			// Old listeners are cleared so repeated init leaves one handler. The lambda captures
			// this call's index, so each button opens its own page.
			btn.onClick.RemoveAllListeners();
			btn.onClick.AddListener(() =>
			{
				OpenPage(index);
			});
		}

		private void CallClosedAction()
		{
			// The callback is paired with the page number in effect when UpdateUI ran. For
			// example, if the popup was opened on page 2 and closed on page 0, the callback is
			// skipped.
			if (onCloseAction.Value != null && currentPageNumber == onCloseAction.Key)
			{
				onCloseAction.Value();
			}
		}

		public override void CleanUp()
		{
			foreach (var page in pages)
				page.CleanUp();
		}

		private void OnEnable()
		{
			// Attached here and detached in OnDisable, so the handler is active only while the
			// popup is enabled.
			IAPManager.main.onPurchasedFailed += ShowCancelledPurchaseWidget;
		}

		private void OnDisable()
		{
			IAPManager.main.onPurchasedFailed -= ShowCancelledPurchaseWidget;
		}

		public void ShowCancelledPurchaseWidget()
		{
			Core.UI.PopupController.main.AddToQueue<PurchaseCancelledPopup>("purchaseCancelled");
		}

		public void UpdateUI(StorePageType pageType, Action onCloseAction = null)
		{
			var pageNumber = pages.FindIndex(p => p.type == pageType);
			if (!pages[pageNumber].isAvailable)
			{
				// A locked page falls back to a neighbor: the previous page, or the next one if it
				// is the first. For example, index 2 becomes 1 and index 0 becomes 1. The fallback
				// page is not checked again.
				pageNumber = pageNumber > 0 ? pageNumber - 1 : pageNumber + 1;
			}
			OpenPage(pageNumber);
			// Stored after OpenPage, so the key is the page actually shown.
			this.onCloseAction = new KeyValuePair<int, Action>(currentPageNumber, onCloseAction);
		}

		private void OpenPage(int numberOfPage)
		{
			// Out-of-range numbers, including -1 from a failed FindIndex, are ignored and the
			// current page stays shown.
			if (numberOfPage < 0 || pages.Count <= numberOfPage)
				return;
			foreach (var page in pages)
			{
				page.gameObject.SetActive(false);
			}
			foreach (var button in pagesButtons)
			{
				button.sprite = inactivePageButtonSprite;
			}
			pages[numberOfPage].gameObject.SetActive(true);
			pagesButtons[numberOfPage].sprite = activePageButtonSprite;
			// Moving the active button to the end of its siblings draws it over the other buttons.
			pagesButtons[numberOfPage].transform.SetAsLastSibling();
			currentPageNumber = numberOfPage;
		}

		public void ShowBoosterInfo(string localizedName, string localizedDescription, Sprite boosterSprite)
		{
			var infoPopup = Core.UI.PopupController.main.AddToQueue<StoreInfoPopup>("storeInfo");
			infoPopup.UpdateUI(localizedName, localizedDescription, boosterSprite);
		}

		public void OpenGems()
		{
			OpenPage(pages.FindIndex(p => p.type == StorePageType.Crystals));
		}
	}
}
