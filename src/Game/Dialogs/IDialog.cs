/*
 * Dialog stepping through replics: CurrentReplic is read, NextReplic moves on and returns a bool.
 */
using UI.City.Dialogs;

namespace Game.Dialogs
{
    public interface IDialog
    {
        string ID { get; }

        string[] StartTasks { get; }

        IDialogReplic CurrentReplic { get; }
        bool NextReplic();

        ActorDialogData[] dialogDataForUI { get; }


    }
}
