/*
 * Read-only task state: new tasks, cleared progress, per-task completion.
 */
namespace Game.Tasks
{
    public interface ITaskInfo
    {
        bool HasNewTasks { get; }
        bool IsClearProgress { get; }
        bool IsTaskCompleted(string idTask);
    }
}
