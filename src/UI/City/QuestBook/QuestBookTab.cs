/*
 * Base for a quest book page that is paired with a tab button. Open and Close toggle the page and
 * its button together, so SetButton must be called before Open, Close or SetButtonAction.
 * Subclasses supply Init, UpdateUI and UpdateAlert.
 */
using Core;
using UnityEngine;
using UnityEngine.Events;


namespace UI.City.QuestBook
{
	public abstract class QuestBookTab : BaseGameEntity
	{

		public QuestBookTabType type;
		protected QuestBookTabButton button;

		public abstract void Init();


		public void Open(bool isAutoOpen)
		{
			gameObject.SetActive(true);
			button.SetActive(true);
			UpdateUI(isAutoOpen);
		}

		public void Close()
		{
			gameObject.SetActive(false);
			button.SetActive(false);
		}

		public void SetButton(QuestBookTabButton button)
		{
			this.button = button;
		}

		public void SetButtonAction(UnityAction onClickAction)
		{
			button.SetOnClickAction(onClickAction);
		}

		protected abstract void UpdateUI(bool isAutoOpen);

        public abstract void UpdateAlert();
    }
}
