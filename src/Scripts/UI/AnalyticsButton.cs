/*
 * A Button that, on click, records its own name as the screen change reason before the normal
 * click handling runs, then sends a button event once that handling is done.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using Core.Analytics.Metrica;

namespace Scripts.UI
{
    //Добавлен Метрика		
    //Кнопка
    public class AnalyticsButton : Button //Button
    {

        protected AnalyticsButton()
        {
        }

        public override void OnPointerClick(PointerEventData eventData)
        {
            Core.Singleton<UIAnalyticsController>.main.SetChangeReason(ScreenChangeReason.button, this.name);
            base.OnPointerClick(eventData);
            Core.Singleton<UIAnalyticsController>.main.SendButtonEvent();
        }

    }

}
