/*
 * Decides whether a dialog may open. It looks the DDialog up by ID, refuses while another dialog
 * is still open, and requires every task in LockQuests to be completed. A refusal is logged and
 * returns null, and an approval returns the dialog data for the caller to show.
 */
using GameKit.Data.Provider;
using Game.Dialogs.Data;
using System.Linq;
using Game.Tasks;
using Core.Logs;
using UnityEngine;

namespace Game.Dialogs
{
    public class DialogCanShowChecker
    {
        private IDataStorage _data;
        private ITaskInfo _tContr;

        public DialogCanShowChecker(IDataStorage data, ITaskInfo t)
        {
            _data = data; _tContr = t;
        }

        /// <summary>
        /// Checks run in order: missing or unknown ID, then an open dialog, then lock tasks. The
        /// first failure returns null.
        /// </summary>
        public DDialog CheckCanShowDialog(string id, IDialog currentDialog)
        {
            CraftLog.LogDialog("Request show " + id);
            var data = GetDataById(id);
            if (data == null)
                return null;
            if (currentDialog != null)
            {
                CraftLog.LogDialog("{0} not start because {1} dialog not finished",
                                   id, currentDialog.ID);
                return null;
            }
            if (CheckLockTasks(data))
                return data;
            return null;
        }

        bool CheckLockTasks(DDialog data)
        {
            // A missing or empty lock list passes.
            if (data.LockQuests == null || data.LockQuests.Count == 0)
                return true;
            // ANDs each task's completion: with task A done and task B not, the result is false.
            // Once false, && skips further IsTaskCompleted calls.
            var canShow = data.LockQuests.Aggregate(true,
                (current, tId) => current && _tContr.IsTaskCompleted(tId));
            if (!canShow)
            {
                CraftLog.LogDialog("Some Quests not finished for " + data.UniqueID);
            }

            return canShow;
        }

        bool CheckCurrentId(string idDialog, string currentDialogId)
        {
            if (!string.IsNullOrEmpty(currentDialogId) & idDialog != currentDialogId)
            {
                CraftLog.LogDialog("{0} not start because {1} dialog not finished",
                                   idDialog, currentDialogId);
                return false;
            }
            return true;
        }
        DDialog GetDataById(string idDialog)
        {
            // An empty ID is only written to the dialog log, while an ID missing from storage also
            // logs an error.
            if (string.IsNullOrEmpty(idDialog))
            {
                CraftLog.LogDialog("Some dialogID is null");
                return null;
            }
            var data = _data.ById<DDialog>(idDialog);
            if (data == null)
            {
                Debug.LogErrorFormat("Dialog DATA of {0} == null ", idDialog);
            }
            return data;
        }
    }
}
