using System;
using System.Collections.Generic;
using CookingQueen.Scripts.UI;
using NUnit.Framework;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Tests
{
    public class DebugToolsTests : GameTest
    {
        private readonly List<ExceptionHandler> handlers = new List<ExceptionHandler>();
        private readonly List<string> logs = new List<string>();

        [SetUp]
        public void ListenToLog()
        {
            logs.Clear();
            handlers.Clear();
            Application.logMessageReceived += OnLog;
        }

        [TearDown]
        public void StopListening()
        {
            Application.logMessageReceived -= OnLog;
            // The handler never unsubscribes (it lives as long as the game); forget the ones made here.
            foreach (var handler in handlers)
                Application.logMessageReceived -= (LogCallback)Delegate.CreateDelegate(typeof(LogCallback), handler, "ApplicationOnLogMessageReceived");
        }

        private void OnLog(string condition, string stackTrace, LogType type)
        {
            if (type == LogType.Error || type == LogType.Exception) logs.Add(condition);
        }

        /// <summary>Registers scene 0 as the game's holds it (a canvas, the exception handler with its dialog prefab, extra objects) and loads it.</summary>
        private Func<int> LoadSceneZero(Action extra = null)
        {
            // Counts builds of scene 0, so a reload can be told apart from two.
            var builds = 0;
            SceneManager.RegisterScene("Start", () =>
            {
                builds++;
                new GameObject("Canvas", typeof(RectTransform)).AddComponent<Canvas>();
                var handler = MakeInactive<ExceptionHandler>("ExceptionHandler", null, "_exceptionDialogPrefab", MakeDialogPrefab());
                handlers.Add(handler);
                handler.gameObject.SetActive(true);
                extra?.Invoke();
            });
            SceneManager.LoadScene(0);
            Step();
            // Read after the steps, so it counts reloads made later.
            return () => builds;
        }

        private static GameObject MakeDialogPrefab()
        {
            var prefab = new GameObject("ExceptionDialog", typeof(RectTransform));
            // The prefab stays inactive, so the dialog template itself never wakes.
            prefab.SetActive(false);
            var dialog = prefab.AddComponent<ExceptionDialog>();
            Set(dialog, "_caption", new GameObject("Caption", typeof(RectTransform)).AddComponent<TextMeshProUGUI>());
            Set(dialog, "_message", new GameObject("Message", typeof(RectTransform)).AddComponent<TextMeshProUGUI>());
            return prefab;
        }

        [Test]
        public void AnErrorOpensTheExceptionDialogWhoseButtonReloadsSceneZero()
        {
            var builds = LoadSceneZero();

            // The dialog is found right after the log, with no frame stepped.
            Debug.LogError("Config missing");

            var dialog = UnityEngine.Object.FindObjectOfType<ExceptionDialog>();
            Assert.AreEqual("Config missing", ((TextMeshProUGUI)Get(dialog, "_caption")).text);
            // The dialog is shown under the scene's canvas.
            Assert.IsNotNull(dialog.transform.parent.GetComponent<Canvas>());
            // What the dialog's button calls.
            dialog.OnButtonClicked();
            // A second click before the reload must not load scene 0 again.
            dialog.OnButtonClicked();
            Step(2);

            Assert.AreEqual(2, builds(), "scene 0 loaded once more, not twice");
            // The dialog went with the scene it was in.
            Assert.IsTrue(dialog == null);
        }

        [Test]
        public void OnlyErrorsAndExceptionsOpenTheDialog()
        {
            LoadSceneZero();

            Debug.Log("info");
            Debug.LogWarning("warning");
            Assert.IsNull(UnityEngine.Object.FindObjectOfType<ExceptionDialog>());

            Debug.LogException(new InvalidOperationException("broken"));
            var dialog = UnityEngine.Object.FindObjectOfType<ExceptionDialog>();
            StringAssert.Contains("broken", ((TextMeshProUGUI)Get(dialog, "_caption")).text);
        }

        [Test]
        public void InThisReleaseBuildTheDebugConsoleRemovesItselfQuietly()
        {
            var canvasPrefab = new GameObject("DebugCanvas", typeof(RectTransform));
            canvasPrefab.SetActive(false);
            canvasPrefab.AddComponent<DebugCanvas>();
            LoadSceneZero(() => MakeInactive<DebugGUIHelper>("DebugGUI", null, "debugCanvasPrefab", canvasPrefab.GetComponent<DebugCanvas>()).gameObject.SetActive(true));
            // Gives the helper two frames to remove itself and its canvas.
            Step(2);

            Assert.IsNull(UnityEngine.Object.FindObjectOfType<DebugGUIHelper>());
            Assert.IsNull(UnityEngine.Object.FindObjectOfType<DebugCanvas>());
            // If a dialog opened, the message shows the errors that were logged.
            Assert.IsNull(UnityEngine.Object.FindObjectOfType<ExceptionDialog>(), "nothing went wrong: " + string.Join("; ", logs));
            CollectionAssert.IsEmpty(logs);
        }
    }
}
