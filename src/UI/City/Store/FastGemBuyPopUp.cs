/*
 * Popup for quick gem purchases. Its in-app slots are collected from its children in the editor
 * and refreshed each time the UI is initialized.
 */
using Core;
using Core.UI;
using UnityEngine;
using UnityEngine.UI;

namespace UI.City.Store
{
	public class FastGemBuyPopUp : Popup
	{
		[SerializeField] private InappStoreSlot[] _slots;

		/// <summary>
		/// Unity calls Reset in the editor when the component is added or reset.
		/// </summary>
		private void Reset() => _slots = GetComponentsInChildren<InappStoreSlot>();

		protected override void InitUI()
		{
			base.InitUI();
			foreach (var slot in _slots)
				slot.UpdateView();
		}
	}

}
