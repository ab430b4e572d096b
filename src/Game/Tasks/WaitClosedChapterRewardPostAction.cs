/*
 * Step that opens nothing itself and ends when the chapter reward popup next closes; the handler
 * unsubscribes, so only one closing ends it.
 */
using Core;
using Core.UI;
using UI.City.Tasks;

namespace Game.Tasks {
  public class WaitClosedChapterRewardPostAction : PostAction {

    private ChapterRewardPopup popup;
    public override void DoAction() {
      popup = PopupController.main.GetPopUpWindow<ChapterRewardPopup>();
      popup.onClosed += PopupOnOnClosed;
    }

    private void PopupOnOnClosed() {
      popup.onClosed -= PopupOnOnClosed;
      EndAction();
    }
  }
}
