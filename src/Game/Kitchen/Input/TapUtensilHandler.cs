/*
 * Turns pointer events into simple or double taps on an object, using a TapCounter created in
 * Awake.
 */
using UnityEngine; 
using UnityEngine.EventSystems;

namespace Game.Kitchen.Input {
    /// <summary>
    /// Обработчик событий для объекта реагирующего на клик по нему
    /// </summary>
    public class TapUtensilHandler : InputUtensilHandler<ITochUpIteractive>, ActivityHandler.ITapUtensil {
        
        private ActivityHandler.TapCounter tapCounter;

        private void Awake() {
            tapCounter = new ActivityHandler.TapCounter();
        }
        
        #region Input handle event
        
        public void OnPointerDown(PointerEventData eventData) {
            tapCounter.OnPointerDown();
        }

        public void OnPointerUp(PointerEventData eventData) {
            if (tapCounter.CheckIsDouble()) {
                interactiveObject.HandleDoubleTap();
                tapCounter.DropTouches();
            } else if (interactiveObject.HandleSimpleTap()) {
                tapCounter.DropTouches();
            }
        }

        public void DoFirtsTouch() {
            tapCounter.DoFirtsTouch();
        }
        #endregion
    }
}
