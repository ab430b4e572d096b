using UnityEngine;
using UnityEngine.EventSystems;

namespace Game.Kitchen.Input {
    /// <summary>
    /// Обработчик событий для объекта реагирующего на нажатие
    /// </summary>
    public class DownUntensilHandler : InputUtensilHandler<ITouchDownIteractive>, IPointerDownHandler{

        public void OnPointerDown(PointerEventData eventData) => interactiveObject.HandleDown();
    }
}
