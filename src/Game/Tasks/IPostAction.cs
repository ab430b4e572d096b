using System;

namespace Game.Tasks {
  /// <summary>
  /// Steps end by raising DoneActionEvent, which TaskPostActions uses to start the next one.
  /// </summary>
  public interface IPostAction {
    event Action DoneActionEvent;

    void DoAction();
  }
}
