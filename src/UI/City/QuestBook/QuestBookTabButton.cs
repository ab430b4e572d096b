/*
 * Tab button with an active view and an inactive view, an alert badge and a two-object enabled or
 * disabled state. SetActive shows exactly one of the two views and clears the alert when the tab
 * becomes active.
 */
using Core.UI;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

namespace UI.City.QuestBook
{
	public class QuestBookTabButton : MonoBehaviour
	{
		public QuestBookTabType type;
		
		[SerializeField] private QuestBookTabButtonView activeView;
		[SerializeField] private QuestBookTabButtonView inactiveView;
		
		[SerializeField] private Button button;
		[SerializeField] private GameObject alert;
		
		/// <summary>
		/// Entry 0 is shown when enabled and entry 1 when disabled, so the array needs at least two
		/// objects.
		/// </summary>
		[SerializeField] private GameObject[] _disabledState;
		
		public void InitializeUI(QuestBookTabButtonSettings tabButtonSettings)
		{
			activeView.InitializeView(tabButtonSettings);
			inactiveView.InitializeView(tabButtonSettings);
		}

		public void UpdateAlert(bool isAlertActive)
		{
			alert.SetActive(isAlertActive);
		}

		public void SetActive(bool active)
		{
			activeView.gameObject.SetActive(active);
			inactiveView.gameObject.SetActive(!active);

			if (active)
			{
				UpdateAlert(false);
			}
		}

		public void SetEnabled()
		{
			_disabledState[1].SetActive(false);
			_disabledState[0].SetActive(true);
		}
		
		public void SetDisabled()
		{

			_disabledState[0].SetActive(false);
			_disabledState[1].SetActive(true);
		}
		
		public void SetOnClickAction(UnityAction onClick)
		{
			// AddListener appends, so every call adds one more handler without removing earlier
			// ones.
			button.onClick.AddListener(onClick);
		}
	}
}
