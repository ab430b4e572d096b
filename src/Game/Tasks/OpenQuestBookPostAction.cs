/*
 * Step that always opens the quest book on the tasks tab and ends when the popup invokes its
 * callback; the stored flag is passed on to the popup as the chapter-update switch.
 */
using Core.UI;
using UI.City.QuestBook;

namespace Game.Tasks {
  public class OpenQuestBookPostAction : PostAction {
    private bool updateChapter;
    private QuestBookPopup popup;
    
    /// <summary>
    /// TaskPostActions passes true only when the finishing task's number equals the chapter's
    /// TasksCount.
    /// </summary>
    public OpenQuestBookPostAction(bool needUpdateChapter = false) {
      updateChapter = needUpdateChapter;
      popup = PopupController.main.GetPopUpWindow<QuestBookPopup>();
    }
    public override void DoAction() {
      popup.onFullyOpened += PopupOnOnOpened;
      PopupController.main.AddToQueue<QuestBookPopup>();
    }

    /// <summary>
    /// Unsubscribing first keeps later openings of the same popup from running this handler again.
    /// </summary>
    private void PopupOnOnOpened() {
      popup.onFullyOpened -= PopupOnOnOpened;
      popup.UpdateUI(QuestBookTabType.Tasks, EndAction, updateChapter);
    }
  }
}
