/*
 * Booster behaviour for the start-level popup. Choosing a booster the player has none of sends
 * them to the store's boosters page; after that store closes, the start-level popup is reopened.
 * Choosing an owned booster switches its active state. No booster is ever flagged as recommended
 * here.
 */
using Core.UI;
using Game.Boosters;
using UI.City.Store;

namespace UI.City
{
    public class StartLevelPopupController : LevelPopupController
    {
        public override void BoosterSelected(Booster b)
        {
            if (Game.Profiles.Profile.main.GetTotalBoostersOf(b) == 0)
            {
                var uiController = PopupController.main;
                // The store is queued before startLevel is closed, and its callback reopens the
                // start-level popup with this controller.
                uiController.AddToQueue<StorePopup>("store").UpdateUI(StorePageType.Boosters,
                    ReopenStartLevelPopup);
                uiController.Close("startLevel");
            }
            else
            {
                // Owned boosters flip their active state instead of opening the store.
                Core.Singleton<Game.GameState>.main.BoosterActiveStatus.ChangeState(b);
            }
        }

        private void ReopenStartLevelPopup()
        {
            PopupController.main
                .AddToQueue<StartLevelPopup>("startLevel").UpdateUI(this);
        }

        public override bool IsBoosterRecommended(Booster b)
        {
            return false;
        }
    }
}
