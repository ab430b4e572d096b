/*
 * Turns a transparent child Image stretched over the whole popup into a catcher for background
 * clicks, which it sends to the parent popup's OnEscapeButton.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Core.UI
{
    [RequireComponent(typeof(Image))]
    public class PopupBackgroundButton : MonoBehaviour, IPointerClickHandler, IPointerDownHandler, IPointerUpHandler
    {
        private Popup popup;

        private void Awake()
        {
            // Found from the parent that CreateBackgroundButton sets before adding this component.
            popup = GetComponentInParent<Popup>();
            SetUpImage();
        }

        private void SetUpImage()
        {
            // Zero alpha keeps the Image invisible while it still receives pointer events. Anchors
            // from 0 to 1 with zero offsets stretch it over the whole parent.
            GetComponent<Image>().color = new Color(0,0,0,0);
            RectTransform rectTransform = GetComponent<RectTransform>();
            rectTransform.anchorMin = Vector2.zero;
            rectTransform.anchorMax = Vector2.one;
            rectTransform.offsetMin = Vector2.zero;
            rectTransform.offsetMax = Vector2.zero;
        }

        public void OnPointerClick(PointerEventData eventData)
        {
            popup.OnEscapeButton();
        }

        public void OnPointerDown(PointerEventData eventData)
        {
        }

        public void OnPointerUp(PointerEventData eventData)
        {
        }
    }
}
