/*
 * Condition that reports done, completes, and draws itself on a task view.
 */
using Game.Tasks.UI;

namespace Game.Tasks 
{
    public interface ITaskCondition 
    {
        bool IsDone();
        void Complete();
        void Visualize (ITaskView view);
    }
}
