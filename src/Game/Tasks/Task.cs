/*
 * Runtime task built from a DTask record. The constructor turns the record's condition entries
 * into condition objects and its reward data into a reward object, and callers check, show and
 * settle the task through these.
 */
using Core.Logs;
using GameKit.Data.Provider;
using System.Collections.Generic;
using Game.Dialogs;
using Game.Profiles;
using Game.Tasks.Data;
using Game.Tasks.UI;
using System.Linq;
using Core.Data;
using UnityEngine;

namespace Game.Tasks {
  public class Task : ITask {
    private DTask data;
    private List<ITaskCondition> conditions;

    public ITaskReward Reward { get; private set; }

    public string id => data.UniqueID;
    public string name => data.name;
    public InputName InputName => data.Input;
    public List<string> CustomizeID => data.CustomizeId;
    public string EndDialogID => data.endDialog;
    public string NextDialogId => data.NextDialog;
    
    /// <summary>
    /// Sum of all Stars condition amounts; two Stars entries of 5 and 3 give 8.
    /// </summary>
    public int StarPrice { get; private set; }


    public Task(DTask data) {
      this.data = data;
      InitializeConditions();
      InitializeRewards();
    }

    private void InitializeConditions() {
      conditions = new List<ITaskCondition>(data.conditions.Count);
      foreach (DTaskCondition c in data.conditions) {
        if (c.type == TaskConditionType.Stars) {
          StarPrice += c.amount;
        }
        conditions.Add(TaskConditionsFabric.Create(c));
      }
    }
    private void InitializeRewards() {
      Reward = TaskRewardsFabric.Create(data.reward);
    }

    public void VisualizeConditions(ITaskView view) {
      foreach (ITaskCondition c in conditions) {
        c.Visualize(view);
      }
    }

    /// <summary>
    /// True only when every condition is met; a task with no conditions counts as completable.
    /// </summary>
    public bool CanBeCompleted() {
      return conditions.TrueForAll(c => c.IsDone());
    }

    /// <summary>
    /// Calls Complete on each condition without checking IsDone again.
    /// </summary>
    public void CompleteConditions() {
      foreach (ITaskCondition c in conditions) {
        c.Complete();
      }
    }

  }
}
