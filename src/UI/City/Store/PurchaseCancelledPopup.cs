/*
 * Popup with no behavior of its own, queued by the store when a purchase fails.
 */
using Core.UI;

namespace UI.City.Store
{
	public class PurchaseCancelledPopup : Popup
	{
	}
}
