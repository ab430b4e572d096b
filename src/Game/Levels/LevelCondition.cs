/*
 * Base class for level fail conditions. The constructor announces the subclass's appearanceEvent.
 * Subscribe stores one callback and listens for conditionEvent, then passes this condition to the
 * callback when that event fires. Unsubscribe stops listening, and ProlongGame resumes the paused
 * game.
 */
using System;
using Core;
using Core.Utils;
using UI.Kitchen;

namespace Game.Levels
{
public abstract class LevelCondition : MessengeHandler, ILevelCondition
{
	public abstract string conditionEvent { get; }
    public abstract string boosterHeaderId { get; }

    public abstract string AnalyticsFailString { get; }

    public abstract LevelFailCause failCause { get; }

    protected abstract string appearanceEvent { get; }

    protected Action<ILevelCondition> onFailCondition;

    public LevelCondition()
	{
        // Reads an abstract property from the base constructor, so overrides must return values
        // that do not depend on subclass fields.
        Notify(appearanceEvent);
	}

	public virtual void ProlongGame()
	{
		PauseHandler.Resume();
	}

	public void Subscribe(Action<ILevelCondition> onFailCondition)
	{
		this.onFailCondition = onFailCondition;
		ListenTo(conditionEvent, OnFailCondition);
	}

	public void Unsubscribe()
	{
		Ignore(conditionEvent, OnFailCondition);
	}

	void OnFailCondition()
	{
		// With no stored callback, the event is dropped.
		if (onFailCondition != null)
		{
			onFailCondition(this);
		}
	}
}
}
