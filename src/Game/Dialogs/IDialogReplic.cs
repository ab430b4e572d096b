namespace Game.Dialogs
{
    /// <summary>
    /// One replica of a dialog: what it shows and what it triggers.
    /// </summary>
    public interface IDialogReplic : IReplicViewSettings, IReplicaAction
    {
    }
}
