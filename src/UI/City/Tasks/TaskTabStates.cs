/*
 * States of the task tab; None is the enum's default value 0.
 */
using DG.Tweening;
using UnityEngine;
namespace UI.City.Tasks
{
	public enum TaskTabStates
	{
		None,
		RemoveCompletedTasks,
		ShowNewTasks,
		CompleteTask,
		ShowChapterReward
	}
}
