/*
 * Step that shows one dialog by id and ends when the dialogs controller calls back with EndAction.
 */
using Core;


namespace Game.Tasks {
  public class ShowDialogPostAction : PostAction {
    public ShowDialogPostAction(string dialogId) {
      this.dialogId = dialogId;
    }

    private string dialogId;

    public override void DoAction() {
      Singleton<GameState>.main.dialogsController.ShowDialog(dialogId, EndAction);
    }
  }
}
