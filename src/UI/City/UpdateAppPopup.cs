/*
 * Popup offering an app update. It keeps the latest update info from each time it opens, and its
 * buttons either open the update URL or postpone the prompt.
 */
using System;
using Core.UI;
using UnityEngine;

namespace UI.City
{
    public class UpdateAppPopup : Popup
    {
        private Game.VersionChecker.VersionCheckerHelper.CheckVersionInfo currentVersion;

        protected override void InitUI()
        {
            // The update info is re-read on each opening, not just once.
            onStartOpened += UpdateUI;
        }

        public void UpdateUI()
        {
            currentVersion = Game.VersionChecker.VersionCheckerHelper.updateInfo;
        }
        
        public void OnPressUpdateBtn()
        {
            // The popup closes first, then the URL opens only if it is non-empty.
            Close();

            if (!String.IsNullOrEmpty(currentVersion.URL))
                Application.OpenURL(currentVersion.URL);
        }
        
        public void OnPressLaterBtn()
        {
            // Postpones the prompt through the version checker before closing.
            Game.VersionChecker.VersionCheckerHelper.VersionUpdateShowChecker.ShowWindowLater();
            Close();
        }
    }
}
