/*
 * Icon and label key that set up one tab button.
 */
using System;
using UnityEngine;

namespace UI.City.QuestBook
{
	[Serializable]
	public class QuestBookTabButtonSettings
	{
		public Sprite icon;
		public string nameLocalizationKey;
	}
}
