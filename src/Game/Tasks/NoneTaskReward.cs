/*
 * Empty reward used when a task has no reward data: taking it does nothing, and showing it clears
 * the reward area of the view.
 */
using Game.Tasks.UI;

namespace Game.Tasks {
  class NoneTaskReward : ITaskReward {
    public void Take(string reason) { }

    public void Visualize(ITaskView view) {
      view.ClearReward();
    }
  }
}
