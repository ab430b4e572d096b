/*
 * Completion step that spends the task's condition cost, grants its reward, records the task as
 * completed and unlocks any kitchen tied to it before letting the queue go on.
 */
using Core.Data;
using Game.Kitchen.Data;
using Game.Profiles;
using Game.Rewards;

namespace Game.Tasks {
  public class FullCompletePostAction : PostAction {
    private TasksController _taskController;
    private ITask _task;

    public FullCompletePostAction(TasksController tk, ITask task) {
      _taskController = tk;
      _task = task;
    }

    public override void DoAction() {
      _task.CompleteConditions();

      // TaskRewardsFabric can return null for an unknown reward type, so the reward is taken only
      // when one exists.
      if (_task.Reward != null) {
        _task.Reward.Take("task");
      }

      Core.Analytics.Metrica.MetricaAnalyticsManager.main.SendQuestDoneEvent(_task.id);
      // From here on the task is no longer active, so later steps that check active tasks see only
      // the rest.
      _taskController.RemoveCompltedTask(_task);
      // A kitchen is unlocked only if its Unlock_Quest equals this task id; if there is none,
      // nothing changes.
      var kitchen = Data.First<DKitchenJson>(o => o.Unlock_Quest == _task.id);

      if (kitchen != null) {
        Profile.main.UnlockKitchen(kitchen.UniqueID);
      }

      Profile.main.CompleteTaskDone();

      Core.Logs.CraftLog.LogTask("Full COMPLETE Task " + _task.id);
      EndAction();
    }
  }
}
