/*
 * Base for task post-action steps: a subclass does its work in DoAction and calls EndAction when
 * done, which raises DoneActionEvent so the next step can start.
 */
using GameKit.Data.Provider;
using System;
using Core.Data;


namespace Game.Tasks {

  public abstract class PostAction : IPostAction {
    public event Action DoneActionEvent;
    public abstract void DoAction();
    protected void EndAction() {
      if (DoneActionEvent != null) {
        DoneActionEvent();
      }
    }
    
    /// <summary>
    /// Shortcut to the global data storage, used by subclasses to look up records by id.
    /// </summary>
    protected static IDataStorage Data => DataManager.Data;
  }
}
