/*
 * Runs the steps that follow a finished task one after another. DoQueuePostAction fills a queue of
 * steps, links each step's DoneActionEvent to DoNext and starts the first, so each step starts
 * only when the one before it ends. The steps are an optional name input, optional customizations,
 * the end dialog, the completion itself, the next dialog, and quest book steps that depend on
 * where the task falls in the current chapter.
 */
using Game.CityScene.Customization;
using Game.Tasks.Data;
using System.Collections.Generic;
using Core;
using Core.Data;
using Game.Dialogs;
using Game.Profiles;
using UI.City;


namespace Game.Tasks {
  
  public class TaskPostActions {

    private TasksController _tk;
    private Queue<IPostAction> _quePostAction = new Queue<IPostAction>(10);

    public TaskPostActions(TasksController tk) {
      _tk = tk;
    }

    public void DoQueuePostAction(ITask finishedTask) {
      _quePostAction.Clear();

      if (finishedTask.InputName != InputName.None) {
        _quePostAction.Enqueue(new InputPostAction(finishedTask.InputName));
      }

      if (finishedTask.CustomizeID != null && finishedTask.CustomizeID.Count > 0) {
        _quePostAction.Enqueue(new ShowCustomizePostAction(finishedTask.CustomizeID, Singleton<CustomizationController>.main));
      }
      _quePostAction.Enqueue(new ShowDialogPostAction(finishedTask.EndDialogID));
      // The finishing task's number is the current chapter's progress plus one.
      DChapters chapter = DataManager.Data.ById<DChapters>(Profile.main.Chapters.CurrentChapterID);
      int taskNumber = Profile.main.Chapters.GetChapterProgress(chapter.UniqueID);
      taskNumber++;
      // Example with RewardOneTask 3, RewardTwoTask 6 and TasksCount 10: progress 2 gives 3 and
      // takes this branch; progress 9 gives 10, so the last quest book step also updates the
      // chapter; progress 4 gives 5 and takes the other branch.
      if (taskNumber == chapter.RewardOneTask || taskNumber == chapter.RewardTwoTask || taskNumber == chapter.TasksCount) {
        _quePostAction.Enqueue(new FullCompletePostAction(_tk, finishedTask));
        _quePostAction.Enqueue(new ShowDialogPostAction(finishedTask.NextDialogId));
        _quePostAction.Enqueue(new OpenQuestBookPostAction());
        // Waits until the chapter reward popup closes before the quest book is opened again.
        _quePostAction.Enqueue(new WaitClosedChapterRewardPostAction());
        _quePostAction.Enqueue(new OpenQuestBookPostAction(taskNumber == chapter.TasksCount));
      } else {
        _quePostAction.Enqueue(new FullCompletePostAction(_tk, finishedTask));
        _quePostAction.Enqueue(new ShowDialogPostAction(finishedTask.NextDialogId));
        _quePostAction.Enqueue(new OpenQuestBookIfCanCompleteTaskPostAction());
      }

      // All steps are subscribed before the first one starts, so a step that ends at once still
      // advances the queue.
      foreach (IPostAction a in _quePostAction) {
        a.DoneActionEvent += DoNext;
      }

      DoNext();
    }

    /// <summary>
    /// Used for tasks that are already completed: it only shows the end dialog again and builds no
    /// queue.
    /// </summary>
    public void DoDonePostAction(ITask finishingTask) {
      Singleton<GameState>.main.dialogsController.ShowDialog(finishingTask.EndDialogID);
    }

    private void DoNext() {
      if (_quePostAction.Count > 0) {
        // Dequeuing before running means a step runs only once; when the queue is empty, the chain
        // stops.
        _quePostAction.Dequeue().DoAction();
      }      
    }
  }
}
