using System;

namespace Game.Tasks {
  /// <summary>
  /// Action after a task. It raises DoneActionEvent when finished.
  /// Steps end by raising DoneActionEvent, which TaskPostActions uses to start the next one.
  /// </summary>
  public interface IPostAction {
    event Action DoneActionEvent;

    void DoAction();
  }
}
