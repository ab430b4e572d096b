/*
 * Popup controller contract: popups open queued or out of queue, addressed by string id or by
 * Popup subtype, and close by id, by type or forcibly; it also exposes effects, the Canvas and a
 * touch-blocking switch.
 */
using Core.UI;
using UI.UIEffects;
using UnityEngine;

namespace Core.UI
{
    public enum PopupAnimationType
    {
        Fade,  
        Simple
    }

    public interface IPopupController
    {
        ITweenEffects effects { get; }

        bool blockUITouch { get; set; }

        T AddToQueue<T>(string popupId) where T : Popup;

        T OpenOutOfQueue<T>(string popupId) where T : Popup;

        void Close(string popupId);

        void ForceClose(string popupId);
        
        bool isPopupShown { get; }

        Canvas Canvas { get; }

        T OpenOutOfQueue<T>() where T : Popup;

        T AddToQueue<T>() where T : Popup;

        T GetPopUpWindow<T>() where T : Popup;

        void Close<T>() where T : Popup;
    }
}
