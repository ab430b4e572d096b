/*
 * Keeps the active tasks in memory alongside the saved task state read from a file. The
 * constructor rebuilds a Task for each saved active id, and ActivateTask starts new ones.
 * CompleteTask hands a finished task to a new TaskPostActions queue, whose completion step calls
 * RemoveCompltedTask to move the task into the completed set. Listeners learn of new tasks through
 * NewTaskApear.
 */
using Game.Profiles;
using Game.Tasks.Data;
using GameKit.Data.Provider;
using System.Collections.Generic;
using System.Linq;
using System;
using Core;
using Core.Analytics.CraftOneSignal;
using Core.Analytics.Metrica;
using Core.Logs;
using I2.Loc;

namespace Game.Tasks {
  public class TasksController : ITasksController, ITaskInfo {
    public bool HasNewTasks => _taskData.hasNewTasks;

    //Очищен ли прогресс
    public bool IsClearProgress => _taskData.completedTasks.Count == 0 && _activeTasks.Count == 0;

    public int ActiveTaskCount => _activeTasks.Count;

    /// <summary>
    /// Adding removes the handler first, so subscribing the same handler twice leaves only one
    /// subscription.
    /// </summary>
    public event Action NewTaskApear {
      add {
        _newTaskApear -= value;
        _newTaskApear += value;
      }
      remove {
        _newTaskApear -= value;
      }
    }

    private Dictionary<string, ITask> _activeTasks = new Dictionary<string, ITask>();
    private IDataStorage     _data;
    
    
    private TasksData _taskData;

    private Action _newTaskApear;

    public TasksController(IDataStorage data) {
      _data = data;

      // The saved state is read once, here; the active and completed ids used below come from it.
      _taskData = new ObjectFileReader<TasksData>().ReadData();

      foreach (string tId in _taskData.GetActiveTasks()) {
        // Each saved active id gets a Task built from its DTask record; Dictionary.Add throws if
        // the same id appears twice.
        _activeTasks.Add(tId, new Task(data.ById<DTask>(tId)));
      }
    }
    
    public ITask ById(string id) {
      ITask task = null;
      // Returns null when the id is not an active task.
      _activeTasks.TryGetValue(id, out task);
      return task;
    }

    //Выполнялось ли задание
    public bool IsTaskCompleted(string idTask) {
      return _taskData.IsTaskCompleted(idTask);
    }

    //Активно ли задание
    public bool IsActiveTask(string idTask) {
      return _taskData.IsActiveTask(idTask);
    }

    //Вернуть активные задания
    public ITask[] GetActiveTasks() {
      return _activeTasks.Values.ToArray();
    }

    public List<string> GetCompletedTaskIds() {
      return _taskData.completedTasks;
    }

    public void SetAllTasksAsReviewed() {
      _taskData.SetAllTasksAsReviewed();
    }

    public void ActivateTask(string idTask) {
      DTask taskData = _data.ById<DTask>(idTask);

      // Nothing happens when the task is already active or already completed.
      if (CanStartTask(taskData)) { //Запускаем задание
        CraftLog.LogTask("ActivateTask " + idTask);
        _taskData.ActivateTask(idTask);
        _activeTasks.Add(idTask, new Task(taskData));

        MetricaAnalyticsManager.main.SendQuestGetEvent(idTask);
        
        // Fires only after the task is in both the saved state and the active map, so listeners
        // can already see it in GetActiveTasks.
        _newTaskApear?.Invoke();
        
        // A local notification is scheduled only for named tasks; %TASK_NAME% in its text is
        // replaced by the translation of "Quests/" plus the task name.
        if (!string.IsNullOrEmpty(taskData.name)) {
          OneSignalManager.main.CreateLocalNotification(OneSignalManager.PushType.NewTaskAvailable, LocalizationManager.GetTranslation("Notifications/PUSH_NOTIFICATION_4").Replace("%TASK_NAME%", LocalizationManager.GetTranslation("Quests/" + taskData.name)),
                                                        LocalizationManager.GetTranslation("Notifications/PUSH_NOTIFICATION_TITLE_4"), 43200);  

        }
      }
    }

    private bool CanStartTask(DTask dTask) {
      return !_taskData.IsActiveTask(dTask.UniqueID) && !_taskData.IsTaskCompleted(dTask.UniqueID);
    }

    public void CompleteTask(ITask task) {
      TaskPostActions pa = new TaskPostActions(this);

      // An already completed task only replays its end dialog; otherwise the full post-action
      // queue runs, and its completion step calls RemoveCompltedTask.
      if (_taskData.IsTaskCompleted(task.id)) {
        pa.DoDonePostAction(task);
      }
      else {
        pa.DoQueuePostAction(task);
      }
    }

    public void RemoveCompltedTask(ITask task) {
      if (_activeTasks.ContainsKey(task.id)) {
        _activeTasks.Remove(task.id);
      }

      // Records the id as completed even when it was not in the active map.
      _taskData.CompleteTask(task.id);
    }

    public void Reset() {
      // Resets only the saved state.
      _taskData.Reset();
    }
  }
}
