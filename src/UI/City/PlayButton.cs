/*
 * Play button on the city screen that shows the current level id and plays a looping idle "flash"
 * on its material. It also reports clicks through onClick and UI analytics. The loop runs as a
 * chain: ResetWaiting clears the flash and starts a delay coroutine, the coroutine plays a tween,
 * and the tween's completion calls ResetWaiting again. Pressing the button or opening the
 * start-level popup stops the wait. Releasing the pointer outside the button or closing the popup
 * restarts it.
 */
using System;
using System.Collections;
using Core;
using DG.Tweening;
using Core.Analytics.Metrica;
using Game.Profiles;
using Core.UI;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Profile = Game.Profiles.Profile;

namespace UI.City
{
    public class PlayButton : MonoBehaviour,
                              IPointerUpHandler,
                              IPointerDownHandler,
                              IPointerExitHandler,
                              IPointerEnterHandler, 
                              IPointerClickHandler
    {
        /// <summary>
        /// Raised on each click, between setting the analytics change reason and sending the button
        /// event.
        /// </summary>
        public System.Action onClick;
        
        /// <summary>
        /// Total flash length in seconds; the idle flash splits it into a 0.25 s rise and a 0.25 s
        /// fall.
        /// </summary>
        private float animationDuration = 0.5f;
        /// <summary>
        /// Peak "_FlashAmount" value reached by the idle flash.
        /// </summary>
        private float whitePercent = 0.8f;
        private Image playButtonImage;

        /// <summary>
        /// True while the pointer is held down on the button; the enter and exit handlers use it to
        /// pause or resume the idle loop.
        /// </summary>
        private bool isClicked;
        private Coroutine waitForAnimationCoroutine;
        
        private void Start()
        {
            playButtonImage = GetComponent<Image>();
            SyncLevelNumber();
            ResetWaiting();
            // The start-level popup must already be known to the PopupController when Start runs.
            ConnectToStartLevelPopup();
        }

        private void ConnectToStartLevelPopup()
        {
            StartLevelPopup popup = Core.UI.PopupController.main.GetPopUpWindow<StartLevelPopup>();
            popup.onStartOpened += StopWaiting;
            popup.onClosed += ResetWaiting;
        }

        private void SyncLevelNumber()
        {
            GetComponentInChildren<TextMeshProUGUI>().text = Profile.main.CurrentLevelInfo.CurrentLevelId;
        }

        private IEnumerator WaitForAnimation()
        {
            yield return new WaitForSeconds(Game.GlobalSettings.main.uiSettings.playButtonAnimationDelay);

            Sequence seq = DOTween.Sequence()
                .Append(playButtonImage.material.DOFloat(whitePercent, "_FlashAmount", animationDuration / 2))
                .Append(playButtonImage.material.DOFloat(0f, "_FlashAmount", animationDuration / 2));
            // Restarting the wait on completion is what makes the flash repeat at intervals.
            seq.onComplete += ResetWaiting;
        }

        private void OnDestroy()
        {
            StopAllCoroutines();
            if (playButtonImage != null)
            {
                // Clears the flash value so the material is not left mid-flash after the button
                // goes away.
                playButtonImage.material.SetFloat("_FlashAmount", 0f);
            }
        }

        private void PlayAnimation()
        {
            // Stronger variant of the flash: it rises to full 1.0 over 0.5 s and falls over 0.5 s,
            // then restarts the idle wait.
            Sequence seq = DOTween.Sequence()
                .Append(playButtonImage.material.DOFloat(1f, "_FlashAmount", animationDuration))
                .Append(playButtonImage.material.DOFloat(0f, "_FlashAmount", animationDuration));
            seq.onComplete += ResetWaiting;
        }

        public void ResetWaiting()
        {
            playButtonImage.material.SetFloat("_FlashAmount", 0f);
            
           // The coroutine handle is kept so StopWaiting can cancel this wait.
           waitForAnimationCoroutine = StartCoroutine(WaitForAnimation());
        }

        public void StopWaiting()
        {
            // This only cancels a pending delay. A tween that has already started plays to its end
            // and then calls ResetWaiting.
            if (waitForAnimationCoroutine != null) StopCoroutine(waitForAnimationCoroutine);
        }

        public void OnPointerUp(PointerEventData eventData)
        {
            isClicked = false;
        }

        public void OnPointerDown(PointerEventData eventData)
        {
            isClicked = true;
            // Pressing holds off the idle flash while the button is down.
            StopWaiting();
        }

        public void OnPointerEnter(PointerEventData eventData)
        {
            if(isClicked)
                StopWaiting();
        }

        public void OnPointerExit(PointerEventData eventData)
        {
            // Dragging a held pointer off the button resumes the idle loop.
            if(isClicked)
                ResetWaiting();
        }

        public void OnPointerClick(PointerEventData eventData)
        {
            isClicked = false;
            UIAnalyticsController.main.SetChangeReason(ScreenChangeReason.button, name);
            onClick?.Invoke();
            UIAnalyticsController.main.SendButtonEvent();
        }
    }
}
