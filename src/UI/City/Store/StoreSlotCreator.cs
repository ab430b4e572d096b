using UnityEngine;

namespace UI.City.Store
{
	/// <summary> Class, which contains data specific to a certain store slot </summary>
	public abstract class StoreSlotCreator : MonoBehaviour
	{
		/// <summary> Creates a slot from the given prefab specific to this slot type </summary>
		/// <param name="slotPrefab"> Prefab of the slot </param>
		public abstract void CreateSlot(StoreSlot slotPrefab);
	}
}
