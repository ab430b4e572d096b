/*
 * Rate-us popup with a row of mark buttons. A high mark opens the update store link and closes; a
 * low mark hides the buttons, shows an exit button and switches the text to a bad-mark message.
 * Opening, each chosen mark and closing are sent to analytics. On close, the stored callback is
 * told whether any mark was chosen.
 */
using System;
using Core.Analytics.Metrica;
using Core.UI;
using UnityEngine;
using UnityEngine.UI;

namespace UI.City
{
    #region Rate us button

    public class RateUsPopup : Popup
    {
        /// <summary>
        /// Localization term shown after a low mark.
        /// </summary>
        private const string BAD_MARK_TEXT = "UI/RATEUS_BADMARK";
        
        
       [SerializeField] 
       private Transform btnsParent;
       
       [SerializeField] 
       private I2.Loc.Localize windowText;
       
       [SerializeField] 
       private GameObject exitBtn;
        
        /// <summary>
        /// Mark buttons in hierarchy order, including inactive ones. A button's index gives its
        /// mark.
        /// </summary>
        private Button[] raitBtns;
        
        private bool userSetMark;
        
        /// <summary>
        /// Called on close with true if the player chose a mark.
        /// </summary>
        private Action<bool> onRateUsClosed;

        protected override void InitUI()
        {
            raitBtns = btnsParent.GetComponentsInChildren<Button>(true);
            onClosed += CallOnClosedAction;
            onStartOpened += MetricaAnalyticsManager.main.SendRateUsIsShownEvent;
        }

        private void CallOnClosedAction()
        {
             MetricaAnalyticsManager.main.SendRateUsClosedEvent();
             onRateUsClosed?.Invoke(userSetMark);
        }

        public void UpdateUI(Action<bool> onRateUsClosed)
        {
            // The exit button stays hidden until a low mark is given.
            exitBtn.SetActive(false);
            this.onRateUsClosed += onRateUsClosed;
        }

        public void ClickRatBtn(Button b)
        {
            userSetMark = true;
            
            // The index is zero-based, so the first button sends mark 1. A button not in the array
            // gives -1 and sends 0.
            int mark = Array.FindIndex(raitBtns, o => o == b);
            MetricaAnalyticsManager.main.SendRateUsStarsEvent(mark + 1);
            
            // The fourth button or later counts as a good mark: it opens the update URL and
            // closes.
            if (mark >= 3)
            {
                Application.OpenURL(Game.VersionChecker.VersionCheckerHelper.updateInfo.URL);
                Close();
                return;
            }

            btnsParent.gameObject.SetActive(false);
            exitBtn.SetActive(true);
            windowText.SetTerm(BAD_MARK_TEXT);
        }
    }

    #endregion
}
