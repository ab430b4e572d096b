/*
 * Opens dialogs and handles their end. ShowDialog asks DialogCanShowChecker for approval,
 * registers the finished callback under the dialog ID, records the ID in the profile and queues a
 * DialogPopup built from KicthenDialog. When the popup closes, the profile's dialog ID is cleared
 * and the dialog's tutorial block starts. Each task named by its replicas is then activated and
 * the stored callback is invoked. Only one dialog is tracked at a time in _currentDialog, which
 * must be null before the next ShowDialog is approved.
 */
using Game.Profiles;
using Game.Dialogs.Data;
using Game.Tutorial;
using System.Linq;
using Core.Data;
using System;
using UI.City.Dialogs;
using Core.UI;
using Game.Tasks;
using Core.Analytics.Metrica;
using Core.Logs;

namespace Game.Dialogs
{
    public class DialogController : IDialogController
    {
        readonly GameKit.Data.Provider.IDataStorage Data;
        readonly ITasksController _tContr;
        readonly IDialogCallback _endDialogHandler;
        readonly DialogCanShowChecker _canShowChecker;
        readonly TutorialController _tutorialController;
        IDialog _currentDialog;
        DialogPopup _dialogWindow;

        public DialogController(GameKit.Data.Provider.IDataStorage data, ITasksController tasks, TutorialController tutor)
        {
            Data = data;
            _tutorialController = tutor;
            _tContr = tasks;
            _canShowChecker = new DialogCanShowChecker(data, tasks);
            _endDialogHandler = new DialogCallbackPack();
        }

        public void ShowFirstDialog(Action onFinished = null)
        {
            // Throws if the data storage has no DDialog at all; onFinished is passed on.
            ShowDialog(Data.First<DDialog>().UniqueID, onFinished);

        }
        public void ShowDialog(string id, Action onFinished = null)
        {
            var data = _canShowChecker.CheckCanShowDialog(id, _currentDialog);
            if (data == null)
            {
                // A refused dialog still calls onFinished at once, so callers waiting on it carry
                // on.
                if (onFinished != null)
                    onFinished();
                return;
            }
            _endDialogHandler.AddCallback(id, onFinished);
            MetricaAnalyticsManager.main.SendDialogEvent(data.UniqueID);
            Profile.main.SetDialogId(id);
            ShowDialogPopUp(KicthenDialog.CreateDialog(data));
        }

        public void ShowDialogAfterLoadGame(string id)
        {
            // Reopens a dialog saved in the profile after loading. If an active task already ends
            // with this dialog, the saved ID is cleared and nothing shows. Unlike ShowDialog, it
            // skips the checker and registers no callback.
            if (_tContr.GetActiveTasks().Any(o => o.EndDialogID == id))
            {
                Profile.main.SetDialogId(null);
                return;
            }
            var dialogData = Data.ById<DDialog>(id);
            if (dialogData == null)
            {
                return;
            }
            MetricaAnalyticsManager.main.SendDialogEvent(id);
            ShowDialogPopUp(KicthenDialog.CreateDialog(dialogData));
        }
        void ShowDialogPopUp(IDialog dialog)
        {
            _currentDialog = dialog;
            CraftLog.LogDialog("Show Dialog window for " + _currentDialog.ID);
            _dialogWindow = PopupController.main.AddToQueue<DialogPopup>();
            _dialogWindow.ShowDialog(dialog);
            // The handler unsubscribes itself on close, so each popup triggers it once.
            _dialogWindow.onClosed += DialogWindowClosed;
        }

        void DialogWindowClosed()
        {
            _dialogWindow.onClosed -= DialogWindowClosed;
            var dialogData = Data.ById<DDialog>(_currentDialog.ID);
            Profile.main.SetDialogId(null);
            StartTutorial(dialogData.TutorialID);
            foreach (var startTask in _currentDialog.StartTasks)
            {
                _tContr.ActivateTask(startTask);
            }
            // Cleared before the callback runs, so a callback can open the next dialog without
            // being refused as overlapping.
            _currentDialog = null;
            _endDialogHandler.Invoke(dialogData.UniqueID);
        }

        void StartTutorial(string TutorialID)
        {
            if (!string.IsNullOrEmpty(TutorialID))
            {
                _tutorialController.StartDialogTutorialBlockByID(TutorialID);
            }
        }
    }
}
