/*
 * A reward that can also draw itself on a task view.
 */
using Game.Rewards;
using Game.Tasks.UI;

namespace Game.Tasks {
    public interface ITaskReward : IReward
    {
        void Visualize (ITaskView view);
    }
}
