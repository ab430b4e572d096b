/*
 * Turns a remaining-patience level into a mood using thresholds from the provider. SetLevel picks
 * Angry at or below the angry threshold, Warried at or below the warried threshold, and Happy
 * otherwise. It raises OnMoodChanged only when the mood actually changes. For example, with
 * warried 20 and angry 10, a level of 15 gives Warried and a level of 10 gives Angry.
 */
using System;
using UnityEngine;

namespace Game.Kitchen.Visitors
{
	public class VisitorPatience
	{
		public Action<VisitorMood> OnMoodChanged;

		public VisitorMood currentMood { get; private set; }

		private float happyLevel;
		private float warriedLevel;
		private float angryLevel;

		public VisitorPatience(IMoodTimeStampsProvider provider)
		{
			happyLevel = provider.GetTimeStampFor(VisitorMood.Happy);
			warriedLevel = provider.GetTimeStampFor(VisitorMood.Warried);
			angryLevel = provider.GetTimeStampFor(VisitorMood.Angry);

			currentMood = VisitorMood.Happy;
		}

		public void SetLevel(float level)
		{
			VisitorMood newMood = VisitorMood.Happy;

			if (level <= angryLevel)
			{
				newMood = VisitorMood.Angry;
			}
			else if (level <= warriedLevel)
			{
				newMood = VisitorMood.Warried;
			}

			if (newMood != currentMood)
			{
				currentMood = newMood;
				// A handler must be assigned before the first mood change, because Invoke on a
				// null delegate throws.
				OnMoodChanged.Invoke(currentMood);
			}
		}

		public float GetMoodLevel(VisitorMood mood)
		{
			switch (mood)
			{
				case VisitorMood.Happy:
				{
					return happyLevel;
				}
				case VisitorMood.Warried:
				{
					return warriedLevel;
				}
				default:
				{
					return angryLevel;
				}
			}
		}

		public float GetMoodFraction(VisitorMood mood)
		{
			switch (mood)
			{
				case VisitorMood.Happy:
				{
					// The three fractions split happyLevel and always add up to 1. For example,
					// happy 30, warried 20 and angry 10 give one third each. A happyLevel of 0
					// produces infinity or NaN, because float division does not throw.
					return (happyLevel - warriedLevel) / happyLevel;
				}
				case VisitorMood.Warried:
				{
					return (warriedLevel - angryLevel) / happyLevel;
				}
				default:
				{
					return angryLevel / happyLevel;
				}
			}
		}
	}
}
