/*
 * Receives pointer down and up events from Unity's event system and passes them unchanged to the
 * composite utensil in utenil, which that utensil assigns in its own Awake.
 */
using Game.Kitchen.Utensils;
using UnityEngine;
using UnityEngine.EventSystems;

namespace Game.Kitchen.Utensils
{
    public class CompositUtensilTapHandler : MonoBehaviour, IPointerDownHandler, IPointerUpHandler
    {
        [HideInInspector]
        public CompositCookingUtensil utenil;

        public void OnPointerDown(PointerEventData eventData)
        {
            utenil.OnPointerDown(eventData);
        }

        public void OnPointerUp(PointerEventData eventData)
        {
            utenil.OnPointerUp(eventData);
        }
    }
}
