/*
 * Startup loading screen that shows clamped progress as a fill bar and a percentage, along with
 * the build version and a loading label. While enabled, it registers with UI analytics and listens
 * for asset bundle download errors, which it turns into an error popup that quits the app on
 * close. It also cycles the label through fixed localization keys every five seconds, and
 * OnDisable undoes each of these. The LoadingText helper animates the label every frame.
 */
using System.Collections;
using Core.AssetsManager;
using Core.Analytics.Metrica;
using Core.UI;
using DG.Tweening;
using Game;
using Game.VersionChecker;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace UI.Startup
{
    public class LoaderScreen: ProgressView
    {
        [Tooltip("Used to show the loading progress.")]
        [SerializeField] private Image progressBar;
        [Tooltip("Used to show the progress value in percent.")]
        [SerializeField] private TextMeshProUGUI progressText;
        [SerializeField] private TextMeshProUGUI  versionInfo;
        [SerializeField] private LoadingText _loadingText;
        
        private string currentLoadText;
        private string currentAddLoadText;

        /// <summary>
        /// Localization keys without the "UI/" prefix, which LoadingText adds.
        /// </summary>
        private string[] loadTextes = 
        {
            "LOADING_DATA",
            "DOWNLOADING_ASSETS",
            "INITIALIZATION" 
        };
        private int curTextIndex = 0;
        private void OnAssetBundleDownloaderError(string msg, bool noInternet)
        {
            // Both branches log an analytics step and queue an error popup with Application.Quit
            // as its close action. Only the general download error shows the error text.
            if (!noInternet)
            {
                MetricaAnalyticsManager.main.loadingAnalyticsSender.SendLoadingStepEvent("error downloading");
                PopupController.main.AddToQueue<LoadingErrorPopup>("loadingError").UpdateUI(
                    "DOWNLOAD_ASSETS_ERROR",
                    msg,
                    "OK",
                    Application.Quit);
            }
            else
            {
                MetricaAnalyticsManager.main.loadingAnalyticsSender.SendLoadingStepEvent("no internet");
                PopupController.main.AddToQueue<LoadingErrorPopup>("loadingError").UpdateUI(
                    "NO_INTERNET",
                    "",
                    "OK",
                    Application.Quit);
            }
        }

        private void OnEnable()
        {
            AssetBundleDownloader.main.Error += OnAssetBundleDownloaderError;
            UIAnalyticsController.main.AddScreen(transform);

            if (versionInfo != null)
            {
                // Shows the first three components of the current build version after a "v".
                versionInfo.text = "v" + BuildVersionAndType.Current.ToString(3);
                versionInfo.ForceMeshUpdate();
            }

            StartCoroutine(SelectRandomText());
        }

        private void OnDisable()
        {
            StopAllCoroutines();

            if (AssetBundleDownloader.main != null)
            {
                AssetBundleDownloader.main.Error -= OnAssetBundleDownloaderError;
            }

            if (UIAnalyticsController.main != null)
            {
                UIAnalyticsController.main.CloseScreen(transform);
            }
        }

        public override void OnProgressCompleted()
        {
            OnProgressUpdated(1);
        }

        public override void OnProgressReseted()
        {
            OnProgressUpdated(0);
        }

        public override void OnProgressUpdated(float percent)
        {
            if (percent < 0)
            {
                percent = 0;
            }
            if (percent > 1)
            {
                percent = 1;
            }

            // Increases animate over a quarter second, while decreases and equal values apply at
            // once.
            if (percent > progressBar.fillAmount) {
                progressBar.DOFillAmount(percent, 0.25f);
            }
            else {
                progressBar.fillAmount = percent;
            }
            
            // The cast truncates, so 0.456 shows as "45%", and an input of 1.3 is clamped to show
            // "100%".
            progressText.text = string.Format("{0}%", (int) (percent * 100));
        }

        private void Update()
        {
            _loadingText.OnUpdate(Time.deltaTime);
        }

        public override void SetLabelText(string txt = null, string addTxt = null)
        {
            // A null txt keeps the current main text, while a null addTxt clears the additional
            // text.
            if (txt != null) currentLoadText = txt;
            
            if (addTxt != null) currentAddLoadText = addTxt;
            else currentAddLoadText = "";

            _loadingText.SetText(currentLoadText, currentAddLoadText);
        }
        
        private IEnumerator SelectRandomText()
        {
            while (true)
            {
                // Each pass replaces the main text with the next key, so a text set by
                // SetLabelText lasts only until the next change, while the additional text is
                // kept. After the last key, the index wraps to the first.
                currentLoadText = loadTextes[curTextIndex];
                _loadingText.SetText(currentLoadText, currentAddLoadText);
                yield return new WaitForSeconds(5);
                curTextIndex++;
                if(curTextIndex >= loadTextes.Length) curTextIndex = 0;
            }
        }
    }
}
