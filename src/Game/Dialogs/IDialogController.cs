/*
 * Shows dialogs by id or the first one; finish callbacks are optional.
 */
using System;

namespace Game.Dialogs
{
    public interface IDialogController
    {
        void ShowFirstDialog (Action onFinished = null);
        void ShowDialog (string id, Action onFinished = null);
        void ShowDialogAfterLoadGame(string id);
    }
}
