/*
 * One page of the store. CreateSlots turns creator placeholders into slots, InitializeSlots gives
 * each slot the store controller, and TryUpdateSlots fills the slots once their data is ready. A
 * boosters page needs nothing from IAPManager. Other pages wait for its initialization, hiding
 * their slots behind a wait message and retrying when onInitialized fires.
 */
using Core;
using Game;
using Game.Profiles;
using UnityEngine;

namespace UI.City.Store
{
	public class StorePage : MonoBehaviour
	{
		public StorePageType type;
		[SerializeField]
		private GameObject waitMessage;
		[SerializeField]
		private StoreSlot slotPrefab;

		private bool isInitialized;
		private StoreSlot[] slotsVar;

		/// <summary>
		/// Only the boosters page can be locked. It opens once the current level passes the
		/// configured unlock level.
		/// </summary>
		public bool isAvailable => type != StorePageType.Boosters || Profile.main.CurrentLevelInfo.IsPassLockLevel(GlobalSettings.main.boostersUnlockLevel);

		private bool canStartInitialization()
		{
			return type == StorePageType.Boosters || IAPManager.main.isInitialized;
		}

		private StoreSlot[] slots
		{
			get
			{
				if (slotsVar == null)
				{
					// Searched once, inactive slots included, because slots are hidden while the
					// page waits. The result is cached so later calls skip the search.
					slotsVar = GetComponentsInChildren<StoreSlot>(true);
				}
				return slotsVar;
			}
		}

		public void CreateSlots()
		{
			var slotCreators = GetComponentsInChildren<StoreSlotCreator>(true);
			foreach (var creator in slotCreators)
			{
				creator.CreateSlot(slotPrefab);
			}
		}

		public void CleanUp()
		{
			var iAPManager = Core.Singleton<IAPManager>.main;
			if (iAPManager != null)
				iAPManager.onInitialized -= TryUpdateSlots;
		}

		public void TryUpdateSlots()
		{
			// Unsubscribing first keeps at most one subscription, because this method both handles
			// the event and may subscribe again.
			IAPManager.main.onInitialized -= TryUpdateSlots;

			if (canStartInitialization() && !isInitialized)
			{
				UpdateSlots();
			}
			else if (!canStartInitialization())
			{
				IAPManager.main.onInitialized += TryUpdateSlots;
				HideSlots();
				ShowWaitMessage();
			}
		}

		public void InitializeSlots(IStorePopupController storeWidgetController)
		{
			foreach (var slot in slots)
			{
				slot.InitializeView(storeWidgetController);
			}
		}

		private void UpdateSlots()
		{
			// Filling happens only once for each page instance.
			if (isInitialized)
			{
				return;
			}

			waitMessage.SetActive(false);
			foreach (var slot in slots)
			{
				slot.gameObject.SetActive(true);
				slot.UpdateView();
			}

			isInitialized = true;
		}

		private void HideSlots()
		{
			foreach (var slot in slots)
			{
				slot.gameObject.SetActive(false);
			}
		}

		private void ShowWaitMessage()
		{
			waitMessage.SetActive(true);
		}
	}
}
