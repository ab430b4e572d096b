/*
 * Builds one tab button under each child of the parent transform. Settings and tabs are matched by
 * the same index, so settings needs an entry for every child. Children beyond the tab count still
 * get a button, but no tab is linked to it.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace UI.City.QuestBook
{
	[Serializable]
	public class QuestBookTabButtonsCreator
	{
		[SerializeField] private Transform tabsButtonsParent;
		[SerializeField] private QuestBookTabButton tabButtonPrefab;
		[SerializeField] private List<QuestBookTabButtonSettings> settings;

		public void Instantiate(List<QuestBookTab> tabs)
		{
			for (var i = 0; i < tabsButtonsParent.childCount; i++)
			{
				var parent = tabsButtonsParent.GetChild(i);
				var tab = tabs.Count > i ? tabs[i] : null;

				CreateTabButton(parent, tab, i);
			}
		}

		private void CreateTabButton(Transform parent, QuestBookTab tab, int index)
		{
			var tabButtonInstance = UnityEngine.Object.Instantiate(tabButtonPrefab, parent);
			tabButtonInstance.InitializeUI(settings[index]);
			// Each button starts inactive with its alert hidden, and opening a tab activates its
			// button later.
			tabButtonInstance.SetActive(false);
			tabButtonInstance.UpdateAlert(false);
			
			if (tab != null)
			{
				tab.SetButton(tabButtonInstance);
			}
		}
	}
}
