/*
 * Shows a caption and message by activating its own object, and keeps an optional callback that
 * OnButtonClicked runs after hiding the dialog.
 */
using TMPro;

using UnityEngine;
using System;

namespace CookingQueen.Scripts.UI
{
	public class ExceptionDialog : MonoBehaviour
	{
		[SerializeField]
		private TextMeshProUGUI _message;

		[SerializeField]
		private TextMeshProUGUI _caption;

		private Action OnMessageClosed;

		public void Show(string title, string message, Action OnMessageClosed = null)
		{
			_caption.text = title;
			_message.text = message;
			this.OnMessageClosed = OnMessageClosed;
			gameObject.SetActive(true);
		}

		public void OnButtonClicked()
		{
			// Clicks while the dialog is not active in the hierarchy are ignored.
			if (!gameObject.activeInHierarchy)
			{
				return;
			}

			gameObject.SetActive(false);

			if (OnMessageClosed != null)
			{
				// The callback is cleared before it runs, so each Show fires it at most once.
				Action callback = OnMessageClosed;
				OnMessageClosed = null;
				callback();
			}
		}
	}
}
