using System;

namespace Game.Tasks
{
    /// <summary>
    /// Action after a task. It raises DoneActionEvent when finished.
    /// </summary>
    public interface IPostAction
    {
        event Action DoneActionEvent;
        void DoAction();
    }
}
