/*
 * Popup type with no members of its own; CityHUD queues it once every level is completed.
 */
using Core.UI;

namespace UI.City
{
    public class EndGamePopup : Popup
    {
    }
}
