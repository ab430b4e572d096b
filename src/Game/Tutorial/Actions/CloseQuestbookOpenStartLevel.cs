/*
 * Closes the quest book popup and queues the start-level popup, filling its UI from a new
 * StartLevelPopupController.
 */
using UI.City;
using Core.UI;
using UI.City.QuestBook;

namespace Game.Tutorial.Actions
{
    public class CloseQuestbookOpenStartLevel : TutorialAction
    {
        protected override void PlayAction(TutorialBlock tutorialBlock)
        {
            PopupController.main.Close<QuestBookPopup>();
            PopupController.main.AddToQueue<StartLevelPopup>().UpdateUI(new StartLevelPopupController());
        }
    }
}
