/*
 * Clones the slot prefab under itself as an in-app slot with the configured id, then removes this
 * creator component so the slot is made only once.
 */
using Core;
using UnityEngine;

namespace UI.City.Store
{
	public class InappStoreSlotCreator : StoreSlotCreator
	{
		[InappId]
		[SerializeField]
		public string inappId;

		public override void CreateSlot(StoreSlot slotPrefab)
		{
			var go = Instantiate(slotPrefab, transform) as InappStoreSlot;
			go.Initialize(inappId);
			Destroy(this);
		}
	}
}
