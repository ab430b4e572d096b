/*
 * Runs a tutorial block's steps one at a time. Each TutorialStep gets OnFinishStep as its
 * callback, which sends analytics, plays the actions tied to that step, advances the counter and
 * starts the next step or calls OnFinish. Actions with an empty stepId play before the first step.
 */
using Core;
using UnityEngine;
using System.Linq;
using System;
using Game.Tutorial.Settings;
using Core.Analytics.Metrica;
using Game.Tutorial.Actions;

namespace Game.Tutorial
{
	public class TutorialBlock : MessengeHandler, ITutorialBlock
	{
		/// <summary>
		/// The block finishes when the counter reaches the step count; with zero steps, Start goes
		/// straight to OnFinish.
		/// </summary>
		public bool isFinished => data.steps.Count == currentStepNumber;

		protected TutorialBlockData data;
		private int currentStepNumber;

		public TutorialBlock(TutorialBlockData data)
		{
			this.data = data;
		}

		public virtual void Start()
		{
			StartFirstStep();
		}

		protected void StartFirstStep()
		{
			TryPlayAction(string.Empty);
			TryStartNextStep();
		}

		protected void TryStartNextStep()
		{
			if (!isFinished)
			{
				StartNextStep();
				return;
			}

			OnFinish();
		}

		protected void StartNextStep()
		{
			var step = new TutorialStep(data.steps[currentStepNumber]);
			step.Start(OnFinishStep);
			// Analytics step numbers are 1-based: the first step is reported as 1.
			MetricaAnalyticsManager.main.SendTutorialStartEvent(data.id, currentStepNumber + 1);
		}

		protected void OnFinishStep(int tapsCount)
		{
			MetricaAnalyticsManager.main.SendTutorialFinishEvent(data.id, currentStepNumber + 1, tapsCount);
			var stepId = data.steps[currentStepNumber].id;
			TryPlayAction(stepId);
			currentStepNumber++;
			TryStartNextStep();
		}

		protected void TryPlayAction(string afterStepId)
		{
			// Each action name must resolve through Type.GetType to a TutorialAction type with a
			// parameterless constructor. A new instance is made for every play.
			var actions = data.actions.Where(a => a.stepId == afterStepId).Select(a => a.name);
			foreach (var actionName in actions)
				((TutorialAction)Activator.CreateInstance(Type.GetType(actionName))).Start(this);
		}

		protected virtual void OnFinish()
		{
			//noop
		}

		/// <summary>
		/// Only moves the counter so isFinished turns true. It doesn't stop a running step or call
		/// OnFinish.
		/// </summary>
		public void ForceFinish() =>
			currentStepNumber = data.steps.Count;

	}
}
