/*
 * Step that opens the quest book on the tasks tab only when some active task can already be
 * completed; otherwise it ends at once.
 */
using Core;
using Core.UI;
using System.Linq;
using Core.Logs;
using UI.City.QuestBook;

namespace Game.Tasks {
  public class OpenQuestBookIfCanCompleteTaskPostAction : PostAction {
    
    private QuestBookPopup popup;
    
    public OpenQuestBookIfCanCompleteTaskPostAction() {
      // The popup window is looked up when the step is built, that is, while TaskPostActions fills
      // its queue.
      popup = PopupController.main.GetPopUpWindow<QuestBookPopup>();
    }
    public override void DoAction() {
      if (Singleton<GameState>.main.TasksController.GetActiveTasks().Any(t => t.CanBeCompleted())) { //Если задание решается прямо сейчас
        // Subscribing before queueing the popup means the fully-opened event cannot be missed; the
        // handler unsubscribes so it runs only once.
        popup.onFullyOpened += PopupOnOnOpened;
        
        
        PopupController.main.AddToQueue<QuestBookPopup>();
      }
      else {
        EndAction();
      }
    }

    

    private void PopupOnOnOpened() {
      popup.onFullyOpened -= PopupOnOnOpened;
      // EndAction is handed to the popup as its callback, so the queue continues when the popup
      // invokes it.
      popup.UpdateUI(QuestBookTabType.Tasks, EndAction);
    }
  }
}
