/*
 * Clones the slot prefab under itself as a booster slot of the configured type, then removes this
 * creator component so the slot is made only once.
 */
using Game.Boosters;
using UnityEngine;

namespace UI.City.Store
{
	public class BoosterStoreSlotCreator : StoreSlotCreator
	{
		[SerializeField]
		private Booster boosterType;

		public override void CreateSlot(StoreSlot slotPrefab)
		{
			var go = Instantiate(slotPrefab, transform) as BoosterStoreSlot;
			go.Initialize(boosterType);
			Destroy(this);
		}
	}
}
