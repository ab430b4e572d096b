/*
 * A replica's action: whether to show a reward card, and a task name.
 */
namespace Game.Dialogs
{
    public interface IReplicaAction
    {
        bool ShowRewardCard { get; }
        string TaskName { get; }
    }
}
