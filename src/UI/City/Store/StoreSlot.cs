/*
 * Base for store entries. Each subclass renders itself in UpdateView and keeps the controller
 * given by InitializeView for actions such as showing info or opening the gems page.
 */
using Core;
using Core.Analytics.Metrica;
using I2.Loc;
using UnityEngine;

namespace UI.City.Store
{
	public abstract class StoreSlot : MonoBehaviour
	{
		protected IStorePopupController storeWidgetController;

		public abstract void UpdateView();

		public virtual void InitializeView(IStorePopupController storeWidgetController)
		{
			this.storeWidgetController = storeWidgetController;
		}
	}
}
