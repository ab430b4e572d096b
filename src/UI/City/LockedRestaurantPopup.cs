/*
 * Popup that shows the sprite of a locked kitchen. It offers one way forward: opening the quest
 * book on its Tasks tab.
 */
using UI.City.QuestBook;
using UnityEngine;
using UnityEngine.UI;

namespace UI.City
{
    public class LockedRestaurantPopup : Core.UI.Popup
    {
        [HeaderAttribute("LockedRestaurantPopup Settings")]
        [Tooltip("Image of the locked kitchen.")]
        [SerializeField]
        private Image kitchenImage;

        public void UpdateUI(Sprite kitchenSprite)
        {
            kitchenImage.sprite = kitchenSprite;
        }

        public void OnOpenQuestBook()
        {
            // The quest book is queued before this popup closes, so it is waiting in the queue
            // when this one leaves.
            Core.UI.PopupController.main.AddToQueue<QuestBookPopup>("questbook")
                                .UpdateUI(QuestBookTabType.Tasks, null, false);
            Close();
        }
    }
}
