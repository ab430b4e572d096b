/*
 * Builds a popup canvas in code: a PopupController on an inactive root, popups added as its
 * children with id, priority and animation set by reflection, and a FlyingTweenFabric wired to a
 * coin template, target points and Bezier curves. Each test activates the root only after every
 * field is set. It then drives the controller through queueing, out-of-queue opening, overlays,
 * Escape, forced and automatic closing, and the fly effects, stepping FadeFrames wherever a fade
 * must finish. Errors and exceptions that mention popups are collected so a test can count the
 * failures the controller logs.
 */
using System.Collections.Generic;
using Core.Analytics.Metrica;
using Core.UI;
using NUnit.Framework;
using Spine.Unity;
using TMPro;
using UI;
using UI.Startup;
using UI.UIEffects;
using UnityEngine;
using UnityEngine.UI;

namespace Tests
{
    /// <summary>Job: popups and UI effects (PopupController, Popup states, MessagePopup, QuestionPopup, FlyingTweenFabric).</summary>
    public class PopupTests : GameTest
    {
        /// <summary>
        /// Steps each test waits for a fade animation before checking whether a popup is shown.
        /// </summary>
        private const int FadeFrames = 20;

        private GameObject root;
        private FlyingTweenFabric effects;
        /// <summary>
        /// Holds only errors and exceptions whose text contains "opup", a filter that matches both
        /// Popup and popup. The list lives as long as the fixture instance, so SetUp clears it.
        /// </summary>
        private readonly List<string> errors = new List<string>();

        [SetUp]
        public void BuildScene()
        {
            errors.Clear();
            // The handler is removed again in TearDown. Escape is released on both sides so a key
            // left held cannot close a popup in the next test.
            Application.logMessageReceived += OnLog;
            Input.SetKey(KeyCode.Escape, false);
            // The HUD is the screen under every popup, as in the city scene.
            UIAnalyticsController.main.AddScreen(new GameObject("CityHUD").transform);
        }

        [TearDown]
        public void StopListening()
        {
            Application.logMessageReceived -= OnLog;
            Input.SetKey(KeyCode.Escape, false);
        }

        private void OnLog(string condition, string stackTrace, LogType type)
        {
            if ((type == LogType.Error || type == LogType.Exception) && condition.Contains("opup")) errors.Add(condition);
        }

        /// <summary>The scene's popup canvas: the controller with its popups and the fly effects, activated once set.</summary>
        private void BuildPopups()
        {
            // The root stays inactive while the controller and effects are added, so any Awake or
            // OnEnable of theirs runs only once the test activates the root, after reflection has
            // filled every field.
            root = new GameObject("Popups", typeof(RectTransform));
            root.SetActive(false);
            var controller = root.AddComponent<PopupController>();
            effects = BuildEffects(root.transform);
            Set(controller, "flyingEffects", effects);
        }

        private T AddPopup<T>(string id, int priority = 0, PopupAnimationType animation = PopupAnimationType.Fade) where T : Popup
        {
            var popup = Make<T>(id, root.transform);
            // This id is the key that AddToQueue, OpenOutOfQueue and ForceClose take in the tests;
            // a popup with priority above 0 is opened ahead of earlier queued ones.
            Set(popup, "id", id);
            Set(popup, "priority", priority);
            Set(popup, "animatorType", animation);
            return popup;
        }

        private static TextMeshProUGUI Text(Component parent, string name)
        {
            return Make<TextMeshProUGUI>(name, parent.transform);
        }

        private MessagePopup AddMessage(string id, int priority = 0)
        {
            var popup = AddPopup<MessagePopup>(id, priority);
            var title = new GameObject("Title", typeof(RectTransform));
            title.transform.SetParent(popup.transform, false);
            Set(popup, "message", Text(popup, "Message"));
            Set(popup, "buttonText", Text(popup, "Button"));
            Set(popup, "tittleLabel", Make<TextMeshProUGUI>("TitleLabel", title.transform));
            return popup;
        }

        private QuestionPopup AddQuestion(string id, int priority = 0)
        {
            var popup = AddPopup<QuestionPopup>(id, priority);
            var title = new GameObject("Title", typeof(RectTransform));
            title.transform.SetParent(popup.transform, false);
            Set(popup, "message", Text(popup, "Message"));
            Set(popup, "acceptLabel", Text(popup, "Accept"));
            Set(popup, "rejectLabel", Text(popup, "Reject"));
            Set(popup, "tittleLabel", Make<TextMeshProUGUI>("TitleLabel", title.transform));
            return popup;
        }

        private static GameObject Prefab(GameObject go)
        {
            // The template sits under an inactive holder kept across scene loads, so the template
            // itself never appears or updates while copies of it fly.
            var holder = GameObject.Find("Prefabs") ?? new GameObject("Prefabs");
            holder.SetActive(false);
            Object.DontDestroyOnLoad(holder);
            go.transform.SetParent(holder.transform, false);
            return go;
        }

        private static BezierCurve Curve(Transform parent)
        {
            // The curve gets two points, at the origin and at (1,1,1); it becomes the only curve
            // in the play-button pool, which the last test relies on.
            var curve = Make<BezierCurve>("Curve", parent);
            curve.AddPointAt(Vector3.zero);
            curve.AddPointAt(Vector3.one);
            return curve;
        }

        private static FlyingTweenFabric BuildEffects(Transform canvas)
        {
            var fabric = Make<FlyingTweenFabric>("Effects", canvas);
            var coin = Prefab(new GameObject("Coin", typeof(RectTransform), typeof(Image)));
            var coinsBar = new GameObject("CoinsBar", typeof(RectTransform));
            coinsBar.transform.SetParent(canvas, false);
            // Coins fly to CoinsBar at (300, 900, 0); boosters fly to PlayBtn at (0, -800, 0), the
            // end position the last test expects.
            coinsBar.transform.position = new Vector3(300, 900, 0);
            var playButton = new GameObject("PlayBtn", typeof(RectTransform));
            playButton.transform.SetParent(canvas, false);
            playButton.transform.position = new Vector3(0, -800, 0);
            Set(fabric, "coinPrefab", coin);
            Set(fabric, "uiCanvas", canvas);
            Set(fabric, "coinsImageTransform", coinsBar.transform);
            Set(fabric, "playButton", playButton.transform);
            Set(fabric, "starAnimation", Make<SkeletonGraphic>("Star", fabric.transform));
            Set(fabric, "curvasToPlayBtn", new[] { Curve(fabric.transform) });
            // Only the play-button pool has a curve; the other curve pools and the off-screen
            // buttons get empty arrays rather than staying null.
            foreach (var field in new[] { "curvasToCenterScreen", "curvasToQuestBookBtn", "curveToOffScreen", "curveToCompleteBtn" })
                Set(fabric, field, new BezierCurve[0]);
            Set(fabric, "_OffScreenBtns", new RectTransform[0]);
            return fabric;
        }

        [Test]
        public void QueuedPopupsOpenByPriorityOneAtATimeAndCoinsFlyToTheBar()
        {
            BuildPopups();
            var message = AddMessage("message");
            var info = AddMessage("info");
            var question = AddQuestion("question", 5);
            root.SetActive(true);
            Assert.IsFalse(message.gameObject.activeSelf, "popups start hidden");

            var closedMessage = false;
            // message goes into an empty queue and opens; info and question wait behind it, and
            // each UpdateUI call stores the close or answer callback the later asserts check.
            PopupController.main.AddToQueue<MessagePopup>("message").UpdateUI("HELLO", "OK", () => closedMessage = true);
            PopupController.main.AddToQueue<MessagePopup>("info");
            bool? answer = null;
            PopupController.main.AddToQueue<QuestionPopup>("question").UpdateUI("SURE", "YES", "NO", a => answer = a);
            Step(FadeFrames);
            Assert.IsTrue(message.gameObject.activeSelf);
            Assert.AreEqual("HELLO", message.GetComponentInChildren<TextMeshProUGUI>().text, "an untranslated id shows as itself");
            Assert.IsFalse(info.gameObject.activeSelf || question.gameObject.activeSelf, "one popup at a time");

            message.Close();
            Step(FadeFrames);
            Assert.IsTrue(closedMessage);
            Assert.IsFalse(message.gameObject.activeSelf);
            // With message closed, question, priority 5, opens before info, priority 0, though
            // queued after it; info opens only after the accept answer has been delivered.
            Assert.IsTrue(question.gameObject.activeSelf, "the higher priority goes first, though queued later");
            Assert.IsFalse(info.gameObject.activeSelf);

            question.OnAcceptButtonClicked();
            Step(FadeFrames);
            Assert.AreEqual(true, answer);
            Assert.IsTrue(info.gameObject.activeSelf);
            info.Close();
            Step(FadeFrames);
            Assert.IsFalse(PopupController.main.isPopupShown);

            var landed = false;
            var before = root.transform.childCount;
            // 250 coins make 3 coin objects under the root, for 100, 200 and the 50 left. After
            // the landing callback, 60 more steps let every coin be destroyed, restoring the child
            // count.
            PopupController.main.effects.PlayCoinsEarnAnimation(250, false, () => landed = true);
            Assert.AreEqual(before + 3, root.transform.childCount, "a coin per started hundred");
            StepUntil(() => landed, 120);
            Step(60);
            Assert.AreEqual(before, root.transform.childCount, "coins are destroyed where they land");
        }

        [Test]
        public void OutOfQueueOverlayAndReQueuedPopupsOpenAsTheirRulesSay()
        {
            BuildPopups();
            var message = AddMessage("message");
            var info = AddMessage("info");
            var third = AddMessage("third");
            var overlay = AddMessage("overlay");
            // The overlay flag makes this popup open at once even while others are shown.
            Set(overlay, "overlay", true);
            root.SetActive(true);

            PopupController.main.AddToQueue<MessagePopup>("message");
            Step(FadeFrames);
            // message is open from the queue; info opened out of queue and overlay opened through
            // the queue all show together, and the overlay becomes the last sibling so it draws
            // above the rest.
            PopupController.main.OpenOutOfQueue<MessagePopup>("info");
            Assert.IsTrue(info.gameObject.activeSelf, "out of queue opens while another is shown");
            PopupController.main.AddToQueue<MessagePopup>("overlay");
            Assert.IsTrue(overlay.gameObject.activeSelf, "an overlay opens at once");
            Assert.AreEqual(overlay.transform, root.transform.GetChild(root.transform.childCount - 1), "and is drawn on top");
            Step(FadeFrames);

            // Escape goes to the popup on top only.
            Input.SetKey(KeyCode.Escape, true);
            // One frame with Escape held is enough; only the overlay, the topmost popup, closes,
            // leaving info and message open.
            Step();
            Input.SetKey(KeyCode.Escape, false);
            Step(FadeFrames);
            Assert.IsFalse(overlay.gameObject.activeSelf);
            Assert.IsTrue(info.gameObject.activeSelf && message.gameObject.activeSelf);

            // Queued again while open, with another waiting: it reopens after it closes, in queue order.
            PopupController.main.AddToQueue<MessagePopup>("third");
            // info is queued again while still open, behind third. Closing info and message lets
            // third open first, and info reopens only once third closes.
            PopupController.main.AddToQueue<MessagePopup>("info");
            info.Close();
            message.Close();
            Step(FadeFrames);
            Assert.IsTrue(third.gameObject.activeSelf);
            Assert.IsFalse(info.gameObject.activeSelf);
            third.Close();
            Step(FadeFrames);
            Assert.IsTrue(info.gameObject.activeSelf);
        }

        [Test]
        public void CloseWhileOpeningWaitsForTheOpeningAndForceCloseEndsAtOnce()
        {
            BuildPopups();
            var message = AddMessage("message");
            var info = AddMessage("info");
            root.SetActive(true);

            PopupController.main.AddToQueue<MessagePopup>("message");
            PopupController.main.AddToQueue<MessagePopup>("info");
            // Close is called in the frame message starts its opening fade; after two steps it is
            // still shown, and 20 steps later it is hidden and info, next in the queue, has
            // opened.
            message.Close();
            Step(2);
            Assert.IsTrue(message.gameObject.activeSelf, "the close waits for the opening fade");
            Step(FadeFrames);
            Assert.IsFalse(message.gameObject.activeSelf);
            Assert.IsTrue(info.gameObject.activeSelf, "and then the next in the queue opens");

            // ForceClose hides info within the call, with no steps, and since nothing else is
            // queued no popup counts as shown.
            PopupController.main.ForceClose("info");
            Assert.IsFalse(info.gameObject.activeSelf);
            Assert.IsFalse(PopupController.main.isPopupShown);
        }

        [Test]
        public void AutoClosingBackgroundTapAndErrorPopupActionsCloseAsSet()
        {
            BuildPopups();
            // The Simple animation shows the popup right after AddToQueue without a step;
            // autoClose with timeBeforeClosing 1 closes it between step 25 and step 35, which
            // brackets one second.
            var toast = AddPopup<LoadingErrorPopup>("loadingError", 0, PopupAnimationType.Simple);
            Set(toast, "message", Text(toast, "Message"));
            Set(toast, "buttonLabel", Text(toast, "Button"));
            Set(toast, "autoClose", true);
            Set(toast, "timeBeforeClosing", 1f);
            var question = AddQuestion("question");
            Set(question, "closingOnBackground", true);
            root.SetActive(true);

            var pressed = 0;
            // UpdateUI joins the translated title id and the detail text with a newline, so the
            // message ends with a newline and 404; the loading test expects the same joined form.
            PopupController.main.AddToQueue<LoadingErrorPopup>("loadingError").UpdateUI("DOWNLOAD_ASSETS_ERROR", "404", "OK", () => pressed++);
            Assert.IsTrue(toast.gameObject.activeSelf);
            Assert.That(((TextMeshProUGUI)Get(toast, "message")).text, Does.EndWith("\n404"));
            Step(25);
            Assert.IsTrue(toast.gameObject.activeSelf);
            Step(10);
            Assert.IsFalse(toast.gameObject.activeSelf, "closed after timeBeforeClosing");
            Assert.AreEqual(1, pressed, "the button action runs on any close");

            bool? answer = null;
            PopupController.main.OpenOutOfQueue<QuestionPopup>("question").UpdateUI("SURE", "YES", "NO", a => answer = a);
            Step(FadeFrames);
            // OnPointerClick is called directly with null event data; closingOnBackground lets the
            // tap close the question, which then reports false.
            question.GetComponentInChildren<PopupBackgroundButton>().OnPointerClick(null);
            Step(FadeFrames);
            Assert.IsFalse(question.gameObject.activeSelf);
            Assert.AreEqual(false, answer, "closing without accepting answers no");
        }

        [Test]
        public void UnknownOrMistypedPopupsAreLoggedAndGiveNull()
        {
            BuildPopups();
            AddMessage("message");
            root.SetActive(true);

            // Three failures: an id with no popup, the MessagePopup id asked for as a
            // QuestionPopup, and a QuestionPopup type with none added. Each returns null and logs
            // an error; the count is 3 only while each message contains "opup".
            Assert.IsNull(PopupController.main.AddToQueue<MessagePopup>("nope"));
            Assert.IsNull(PopupController.main.OpenOutOfQueue<QuestionPopup>("message"));
            Assert.IsNull(PopupController.main.GetPopUpWindow<QuestionPopup>());
            Assert.AreEqual(3, errors.Count);
            Assert.IsFalse(PopupController.main.isPopupShown);
        }

        [Test]
        public void RewardsFlyAlongTheirCurveAndOffScreenButtonsComeBack()
        {
            BuildPopups();
            // The button is anchored bottom-left, 100 wide, at (10, 20), and is the only
            // off-screen button the fabric moves.
            var button = new GameObject("QuestBtn", typeof(RectTransform)).GetComponent<RectTransform>();
            button.SetParent(root.transform, false);
            button.anchorMin = button.anchorMax = new Vector2(0, 0);
            button.sizeDelta = new Vector2(100, 50);
            button.anchoredPosition = new Vector2(10, 20);
            Set(effects, "_OffScreenBtns", new[] { button });
            root.SetActive(true);

            var icon = new GameObject("Booster", typeof(RectTransform)).GetComponent<RectTransform>();
            var done = 0;
            // Forty steps cover the one-second flight; the icon ends at PlayBtn's position, shrunk
            // to scale zero and reparented under the root.
            effects.FlyReward(icon, FlyingTweenFabric.RewardType.Boosters, 1f, () => done++);
            // The only curve of the pool is in use until this flight ends; a second one would have none.
            Step(40);
            Assert.AreEqual(1, done);
            Assert.AreEqual(new Vector3(0, -800, 0), icon.position, "boosters end on the play button");
            Assert.AreEqual(Vector3.zero, icon.localScale);
            Assert.AreEqual(root.transform, icon.parent);
            // The single curve must be back in the pool for this second flight to start; its half
            // second ends within 20 steps.
            effects.FlyReward(icon, FlyingTweenFabric.RewardType.Boosters, 0.5f, () => done++);
            Step(20);
            Assert.AreEqual(2, done, "the curve went back to the pool");

            // ToOffScreen moves the button left by three widths, 10 - 3 × 100 = -290, with y
            // unchanged; FromOffScreen returns it to (10, 20).
            effects.ToOffScreen();
            Step(40);
            Assert.AreEqual(new Vector2(-290, 20), button.anchoredPosition, "bottom-left buttons leave three widths to the left");
            effects.FromOffScreen();
            Step(40);
            Assert.AreEqual(new Vector2(10, 20), button.anchoredPosition);
        }
    }
}
