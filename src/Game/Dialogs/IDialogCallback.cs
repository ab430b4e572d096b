/*
 * Registers callbacks under string ids and invokes one by id.
 */
using System;

namespace Game.Dialogs
{
    public interface IDialogCallback
    {
        void AddCallback(string id, Action calback);
        void Invoke(string id);
    }
}
