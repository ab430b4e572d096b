/*
 * Task with id, name, reward and star price; it visualizes, checks and completes its conditions,
 * and names input, customizations and follow-up dialogs.
 */
using System.Collections.Generic;
using Game.Dialogs;
using Game.Tasks.UI;

namespace Game.Tasks
{
    public interface ITask
    {
        string id { get; }
        string name { get; }
        ITaskReward Reward { get; }

        void VisualizeConditions(ITaskView view);
        bool CanBeCompleted();
        void CompleteConditions();
        InputName InputName { get; }
        List<string> CustomizeID { get;}
        string EndDialogID { get; }
        string NextDialogId { get; }
        int StarPrice { get; }
    }
}
