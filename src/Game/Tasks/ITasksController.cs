/*
 * Task controller built on ITaskInfo: lists, activates, completes and looks up tasks, marks them
 * reviewed, resets, and raises NewTaskApear.
 */
using System;

namespace Game.Tasks
{
    public interface ITasksController : ITaskInfo
    {
        event Action NewTaskApear;

        ITask[] GetActiveTasks ();
        void SetAllTasksAsReviewed ();
        void ActivateTask (string id);
        void CompleteTask (ITask task);
        ITask ById (string idTask);

        void Reset();
    }
}
