/*
 * Exercises the loading flow with a loader screen built entirely in code. SetUp clears the
 * localization state, registers English texts for the loading stages, assembles the screen prefab
 * with its bar, label, percent and version texts, and registers a GlobalSettings that names it.
 * The first test loads the meta scene behind that screen and steps frames until the city is built.
 * The second shows a level load refused for zero attempts, and the third drives the screen on its
 * own. The step counts match 30 steps a second: 15 steps are the half second and 150 the five
 * seconds the assertions name.
 */
using System.Collections.Generic;
using System.Reflection;
using Core.Analytics.Metrica;
using Core.AssetsManager;
using Game;
using Game.Profiles;
using I2.Loc;
using NUnit.Framework;
using TMPro;
using UI.Startup;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace Tests
{
    /// <summary>Job: the loading screen and the scene switch (SceneLoader, LoaderScreen, LoadingText, LoadingErrorPopup).</summary>
    public class LoadingTests : CityTest
    {
        private LoaderScreen prefab;

        [SetUp]
        public void LoaderStart()
        {
            // The source list is replaced and the cached language fields are cleared by
            // reflection, so each test starts from one empty source with no language chosen; Term
            // then fills that source.
            LocalizationManager.Sources = new List<LanguageSourceData> { new LanguageSourceData() };
            SetStatic(typeof(LocalizationManager), "currentLanguage", null);
            SetStatic(typeof(LocalizationManager), "currentLanguageCode", null);
            // Each stage term maps to one English text; the screen appends three dots, so
            // UI/LOADING_DATA shows as "Data..." in the third test.
            Term("UI/LOADING_GAME", "Loading");
            Term("UI/LOADING_DATA", "Data");
            Term("UI/DOWNLOADING_ASSETS", "Assets");
            Term("UI/INITIALIZATION", "Init");
            Term("UI/DOWNLOAD_ASSETS_ERROR", "Download failed");

            // The loader screen prefab that GlobalSettings names.
            prefab = Make<LoaderScreen>("LoaderScreen", prefabs);
            var bar = Make<Image>("Bar", prefab.transform);
            // The bar Image gets a sprite made from a 4 by 4 texture; the third test reads its
            // fillAmount as the shown progress.
            bar.sprite = Sprite.Create(new Texture2D(4, 4), new Rect(0, 0, 4, 4), Vector2.zero);
            // LoadingText is made with new rather than added to a GameObject, and its two private
            // label fields are filled by reflection before it goes into the screen's _loadingText
            // field.
            var text = new LoadingText();
            Set(text, "_labelText", Make<TextMeshProUGUI>("Label", prefab.transform));
            Set(text, "_additional", Make<TextMeshProUGUI>("Additional", prefab.transform));
            Set(prefab, "progressBar", bar);
            Set(prefab, "progressText", Make<TextMeshProUGUI>("Percent", prefab.transform));
            Set(prefab, "versionInfo", Make<TextMeshProUGUI>("Version", prefab.transform));
            Set(prefab, "_loadingText", text);
            var settings = ScriptableObject.CreateInstance<GlobalSettings>();
            settings.LoaderScreenPrefab = prefab;
            Resources.Register("GlobalSettings", settings);
        }

        private static void Term(string term, string text)
        {
            LocalizationManager.Sources[0].terms[term] = new Dictionary<string, string> { { "en", text } };
        }

        /// <summary>
        /// Label and Percent find texts by the child names SetUp gave them, so renaming a child in
        /// SetUp breaks these lookups.
        /// </summary>
        private static string Label(LoaderScreen screen)
        {
            return screen.transform.Find("Label").GetComponent<TextMeshProUGUI>().text;
        }

        private static string Percent(LoaderScreen screen)
        {
            return screen.transform.Find("Percent").GetComponent<TextMeshProUGUI>().text;
        }

        [Test]
        public void TheMetaSceneLoadsBehindTheScreenWhichGoesOnceTheCityIsBuiltAndADownloadErrorOpensThePopup()
        {
            // The bundle servers are out of reach, as the icons download finds them here.
            AssetBundlesConfig.SetResourcesUrl("http://assets.example/hellcooking", "Release", "latest", Application.platform);

            SceneLoader.LoadMetaScene();
            var screen = Object.FindObjectOfType<LoaderScreen>();
            // Before any frame runs, the screen already shows the game stage label, 0% and "v"
            // followed by the first three parts of the build version.
            Assert.AreEqual("Loading...", Label(screen));
            Assert.AreEqual("0%", Percent(screen));
            Assert.AreEqual("v" + Game.VersionChecker.BuildVersionAndType.Current.ToString(3), screen.transform.Find("Version").GetComponent<TextMeshProUGUI>().text);

            var shown = new List<string>();
            // Frames are stepped until loader reports IsFinishBuildScene, keeping every percent
            // text seen; the bound of 200 fails the test instead of looping forever if the build
            // never finishes.
            while (loader == null || !loader.IsFinishBuildScene)
            {
                Step();
                // Unity's overloaded != treats a destroyed screen as null, so a screen removed
                // during the loop is skipped rather than read.
                if (screen != null) shown.Add(Percent(screen));
                Assert.Less(shown.Count, 200);
            }
            Assert.AreEqual(Scene, SceneManager.GetActiveScene().name);
            Assert.AreSame(loader, SceneLoader.SceneBuilder);
            Assert.IsNotNull(Placed("Tree"));
            Assert.IsTrue(screen != null, "the screen survives the scene switch and waits for the build");
            Assert.Contains("10%", shown, "progress counts the load time against 10 s");
            // One step past the finished build takes the shown progress to 100%.
            Step();
            Assert.AreEqual("100%", Percent(screen));

            var error = popups.GetPopUpWindow<LoadingErrorPopup>();
            Assert.IsTrue(error.gameObject.activeSelf, "the failed icons download opened the error popup");
            Assert.AreEqual("Download failed\nCannot resolve destination host", error.transform.Find("Message").GetComponent<TextMeshProUGUI>().text,
                "the network is up: a failed request is a download error with its text, not \"no internet\"");

            // Fifteen steps are the half second the screen stays after the build; the == null
            // check again relies on Unity's destroyed-object comparison.
            Step(15);
            Assert.IsTrue(screen == null, "the screen is removed half a second after the build");
            Assert.IsNull(Object.FindObjectOfType<LoaderScreen>());

            error.Close();
            Assert.IsTrue(PlayerLoop.quitRequested, "the popup's button quits the game");
        }

        [Test]
        public void ALevelLoadWithoutAttemptsIsRefusedAndTheSceneStays()
        {
            // The city scene is loaded and stepped once before the attempts are set to 0 through
            // reflection on Profile.main.
            SceneManager.LoadScene(Scene);
            Step();
            typeof(Profile).GetProperty("totalAttempts").SetValue(Profile.main, 0);

            SceneLoader.LoadLevelScene();
            Step(5);
            Assert.AreEqual(Scene, SceneManager.GetActiveScene().name);
            Assert.IsNull(Object.FindObjectOfType<LoaderScreen>());
            // The refusal shows up only as a logged error naming totalAttempts = 0; the active
            // scene stays and no loader screen is created.
            Assert.That(errors, Has.Some.Contains("totalAttempts = 0"));
        }

        [Test]
        public void TheScreenClampsAndTruncatesProgressAndCyclesItsLabelsEveryFiveSeconds()
        {
            UIAnalyticsController.main.AddScreen(new GameObject("Startup").transform);
            var screen = Object.Instantiate(prefab);
            var bar = screen.GetComponentInChildren<Image>();
            // A freshly instantiated screen starts on the data stage, not the game stage that
            // scene loading shows.
            Assert.AreEqual("Data...", Label(screen));
            var label = screen.transform.Find("Label").GetComponent<TextMeshProUGUI>();

            // 0.456 shows as 45%, so the percent is truncated rather than rounded; 1.3 clamps to
            // 100% and -1 to 0%. The 10 steps cover the 0.25 s rise tween, and a drop skips the
            // tween.
            screen.OnProgressUpdated(0.456f);
            Assert.AreEqual("45%", Percent(screen));
            Step(10);
            Assert.AreEqual(0.456f, bar.fillAmount, 1e-4, "a rise is tweened over 0.25 s");
            screen.OnProgressUpdated(1.3f);
            Assert.AreEqual("100%", Percent(screen));
            screen.OnProgressUpdated(-1);
            Assert.AreEqual("0%", Percent(screen));
            Assert.AreEqual(0f, bar.fillAmount, "a drop is shown at once");

            // The dots appear one at a time every half second: 3, 2, 1, then none of the 7 characters hidden.
            var visible = new HashSet<int>();
            // Sixty steps are two seconds, four half-second phases, so the visible count takes
            // each of 4, 5, 6 and 7 for the seven characters of "Data...".
            for (var i = 0; i < 60; i++)
            {
                Step();
                visible.Add(label.maxVisibleCharacters);
            }
            CollectionAssert.AreEquivalent(new[] { 4, 5, 6, 7 }, visible);

            // The 60 steps already taken plus these 90 make the first five seconds, when the label
            // moves to the assets stage; each further 150 steps moves one stage, and after Init it
            // wraps to Data.
            Step(90);
            Assert.AreEqual("Assets...", label.text);
            Step(150);
            Assert.AreEqual("Init...", label.text);
            Step(150);
            Assert.AreEqual("Data...", label.text, "the stages cycle");

            screen.SetLabelText(null, "1/3");
            Assert.AreEqual("Data...", label.text, "no text keeps the stage");
            Assert.IsTrue(screen.transform.Find("Additional").gameObject.activeSelf);
            screen.SetLabelText("LOADING_GAME");
            Assert.IsFalse(screen.transform.Find("Additional").gameObject.activeSelf, "no additional text hides it");
        }
    }
}
