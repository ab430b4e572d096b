/*
 * Maps a condition record to a runtime condition: Stars yields a StarTaskCondition with the
 * record's amount, and any other type logs a warning and returns null.
 */
using Game.Tasks.Data;
using UnityEngine;

namespace Game.Tasks {
  public static class TaskConditionsFabric {
    public static ITaskCondition Create(DTaskCondition conditionData) {
      switch (conditionData.type) {
        case TaskConditionType.Stars:
          return new StarTaskCondition(conditionData.amount);
      }

      Debug.LogWarningFormat("There is no registrated type '{0}' for task conditions.", conditionData.type);
      return null;
    }
  }
}
