using UnityEngine;
using UnityEngine.EventSystems;
using Core;

namespace Game.Audio
{
    /// <summary>
    /// Подключается к любой кнопке. 
    /// </summary>
    public class BtnSound : MonoBehaviour, IPointerClickHandler
    {
        ISoundPlayer controller;

        void Awake()
        {
            // The controller is cached in Awake, so the singleton must exist before this button
            // wakes.
            controller = Singleton<KitchenSoundController>.main;
        }

        public void OnPointerClick(PointerEventData eventData)
        {
            // used PlayAlways mode because we allow overlaping clickerSounds
            controller.PlayOneShot(SoundPlayKeys.BTN_CLICK, PlaySoundMode.PlayAlways);
        }
    }
}
