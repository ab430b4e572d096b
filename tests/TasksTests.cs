/*
 * Sets up a city for popup tests and checks how tasks, their post actions and chapter rewards play
 * out. CityPopupsTest's SetUp loads the config data, wakes a tutorial controller and a GameState,
 * unlocks Pancakes and leaves an inactive PopupController root. A test then adds the popups it
 * needs under that root with the Add helpers and wakes them all at once with WakePopups. Every UI
 * object comes from Ui, which assigns private fields by name before the object wakes. Localization
 * terms a test adds are removed again at TearDown. TasksTests drives task completion through the
 * input, dialog and quest book popups and reads chapter rewards from the profile.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Core;
using Core.Analytics.Metrica;
using Core.UI;
using Game;
using Game.Kitchen;
using Game.Profiles;
using Game.Tasks;
using Game.Tutorial;
using Game.Tutorial.Settings;
using I2.Loc;
using NUnit.Framework;
using TMPro;
using UI;
using Spine.Unity;
using UI.Animations;
using UI.City;
using UI.City.Dialogs;
using UI.City.QuestBook;
using UI.City.Tasks;
using UI.UIEffects;
using UnityEngine;
using UnityEngine.UI;

namespace Tests
{
    /// <summary>
    /// The city as the start leaves it: config data loaded, the tutorial controller and GameState from their prefabs,
    /// the free kitchens unlocked, and a PopupController whose popups the test places under it before it wakes.
    /// </summary>
    public abstract class CityPopupsTest : GameTest
    {
        /// <summary>
        /// The PopupController's root, left inactive by StartCity so that popups added under it do
        /// not wake before WakePopups activates it.
        /// </summary>
        protected GameObject popupsRoot;
        /// <summary>
        /// Every term this fixture has put into the localization source, kept so ForgetTerms can
        /// remove them.
        /// </summary>
        private readonly List<string> addedTerms = new List<string>();

        /// <summary>
        /// Runs before each test; DialogsTests also calls it directly after resetting the statics,
        /// to start the city a second time.
        /// </summary>
        [SetUp]
        public void StartCity()
        {
            LoadConfigData();
            Singleton<UIAnalyticsController>.main.AddScreen(new GameObject("CityHUD").transform);
            Term("Notifications/PUSH_NOTIFICATION_4", "%TASK_NAME% is waiting");
            Term("Notifications/PUSH_NOTIFICATION_TITLE_4", "New task");
            Term("UI/PUPPY", "Puppy");
            // Activated only after its blocksSettings field is given, so the controller wakes with
            // whatever TutorialSettings returns, including a subclass's version.
            MakeInactive<TutorialController>("TutorialController", null,
                "blocksSettings", TutorialSettings()).gameObject.SetActive(true);
            MakeInactive<GameState>("GameState", null, "RestaurantNames", new[] { "Pancakes", "Bakery" },
                "unlockData", new List<KitchenUIData>
                {
                    new KitchenUIData { KitchenName = "Pancakes", kitchenNameLocalizeKey = "UI/PANCAKES" },
                    new KitchenUIData { KitchenName = "Bakery", kitchenNameLocalizeKey = "UI/BAKERY" }
                }).gameObject.SetActive(true);
            // Only Pancakes is unlocked at the start; Bakery stays locked until a task's unlock
            // quest opens it.
            Profile.main.UnlockKitchen("Pancakes");
            popupsRoot = new GameObject("PopupController");
            popupsRoot.SetActive(false);
            popupsRoot.AddComponent<PopupController>();
            // The flying-effects component is made under the inactive root, with empty curve
            // arrays and a separate RectTransform for each target point, so it finds these fields
            // filled when the root wakes.
            var effects = Ui<FlyingTweenFabric>(popupsRoot.transform);
            var e = effects.transform;
            foreach (var curves in new[] { "curvasToPlayBtn", "curvasToCenterScreen", "curvasToQuestBookBtn", "curveToOffScreen", "curveToCompleteBtn" })
                Set(effects, curves, new BezierCurve[0]);
            foreach (var point in new[] { "uiCanvas", "coinsImageTransform", "gemsImageTransform", "_starBarImage", "playButton" })
                Set(effects, point, Ui<RectTransform>(e));
            With(effects, "starAnimation", Ui<SkeletonGraphic>(e), "_OffScreenBtns", new RectTransform[0]);
        }

        /// <summary>The tutorial controller's settings asset; empty, as the start gives it.</summary>
        protected virtual TutorialBlocksSettings TutorialSettings()
        {
            return ScriptableObject.CreateInstance<TutorialBlocksSettings>();
        }

        [TearDown]
        public void ForgetTerms()
        {
            foreach (var term in addedTerms) LocalizationManager.Sources[0].terms.Remove(term);
        }

        /// <summary>A term of the game's localization source, as its asset holds it.</summary>
        protected void Term(string term, string text)
        {
            // Writes the term into the first source with only an "en" entry, replacing any entry
            // already under that key, and records it for ForgetTerms.
            LocalizationManager.Sources[0].terms[term] = new Dictionary<string, string> { { "en", text } };
            addedTerms.Add(term);
        }

        /// <summary>Wakes the PopupController with the popups placed under it.</summary>
        protected static void WakePopups(GameObject root)
        {
            root.SetActive(true);
        }

        /// <summary>A UI object under the parent with its fields set before it wakes.</summary>
        protected static T Ui<T>(Transform parent, params object[] fields) where T : Component
        {
            // The object is made with a RectTransform and deactivated before the component is
            // added, so the component's Awake waits until With has assigned the fields. Under an
            // inactive parent, such as popupsRoot or a prefab shelf, it keeps waiting until that
            // parent wakes.
            var go = new GameObject(typeof(T).Name, typeof(RectTransform));
            go.SetActive(false);
            // false keeps the local position, rotation and scale instead of preserving the world
            // placement.
            if (parent != null) go.transform.SetParent(parent, false);
            var component = With(go.AddComponent<T>(), fields);
            go.SetActive(true);
            return component;
        }

        /// <summary>A template object outside the scene, as a prefab asset is.</summary>
        protected Transform PrefabShelf()
        {
            // A new inactive root on each call; anything built under it stays asleep, as an asset
            // prefab does.
            var shelf = new GameObject("Prefabs");
            shelf.SetActive(false);
            return shelf.transform;
        }

        protected static T With<T>(T target, params object[] fields)
        {
            // Fields come as name/value pairs, and a trailing name with no value is ignored; e.g.
            // ("a", 1, "b") sets only a.
            for (var i = 0; i + 1 < fields.Length; i += 2) Set(target, (string)fields[i], fields[i + 1]);
            return target;
        }

        protected T AddPopup<T>(string id, params object[] fields) where T : Popup
        {
            var popup = Ui<T>(popupsRoot.transform, fields);
            // Set hands back the popup, so the caller gets it with its id in place.
            return Set(popup, "id", id);
        }

        protected InputPopup AddInputPopup()
        {
            var input = AddPopup<InputPopup>("input");
            var field = Ui<TMP_InputField>(input.transform);
            // The input field gets the game's PlayerNameValidator, which DialogsTests checks
            // against typed names.
            field.inputValidator = ScriptableObject.CreateInstance<PlayerNameValidator>();
            return With(input, "input", field, "header", Ui<TextMeshProUGUI>(input.transform),
                "acceptLabel", Ui<TextMeshProUGUI>(input.transform), "okBtn", Ui<Button>(input.transform));
        }

        protected DialogPopup AddDialogPopup()
        {
            var popup = AddPopup<DialogPopup>("dialog");
            var t = popup.transform;
            var teleType = With(new ReplicDialogApearController(), "_textMeshPro", Ui<TextMeshProUGUI>(t));
            // The type of the _coinsReward field is read by reflection and instantiated with its
            // non-public constructor, so the helper can be built without naming its type.
            var coins = Activator.CreateInstance(typeof(DialogPopup).GetField("_coinsReward",
                System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).FieldType, true);
            Set(coins, "_coinRewardTransform", Ui<Image>(t).rectTransform);
            var cards = Ui<TasksCardVisualizer>(t);
            // Three task cards, each with its own name label, one per card that DialogsTests
            // expects from a skipped dialog.
            Set(cards, "_cards", new[]
            {
                Ui<TaskIntroduceCard>(cards.transform, "_taskName", Ui<TextMeshProUGUI>(t)),
                Ui<TaskIntroduceCard>(cards.transform, "_taskName", Ui<TextMeshProUGUI>(t)),
                Ui<TaskIntroduceCard>(cards.transform, "_taskName", Ui<TextMeshProUGUI>(t))
            });
            var actors = With(new ActorDialogManager(), "_leftActorImages", new[] { Ui<Image>(t), Ui<Image>(t) },
                "_rightActorImages", new[] { Ui<Image>(t), Ui<Image>(t) }, "_actorNameLabel", Ui<TextMeshProUGUI>(t));
            return With(popup, "_replicTeleType", teleType, "_coinsReward", coins, "_tasksCardVisualizer", cards,
                "_actorManager", actors, "_NameBox", new GameObject("NameBox").transform, "_mainDialogObjects", new GameObject("Main"));
        }

        /// <summary>The quest book with its tasks tab, its one tab button and the task card prefab.</summary>
        protected QuestBookPopup AddQuestBook()
        {
            var book = AddPopup<QuestBookPopup>("questBook");
            var t = book.transform;
            var tab = Ui<TasksTab>(t, "type", QuestBookTabType.Tasks);
            // The task card is built under a prefab shelf so it stays asleep, as the tab's
            // taskFieldPrefab; the tests later find the shown cards under taskFieldsParent.
            var field = Ui<TaskField>(PrefabShelf());
            var f = field.transform;
            With(field, "nameField", Ui<TextMeshProUGUI>(f), "starPrice", Ui<TextMeshProUGUI>(f),
                "rewradField", Ui<TaskRewardTextField>(f, "_amountText", Ui<TextMeshProUGUI>(f), "coinsIcon", new GameObject("Coins"), "crystalIcon", new GameObject("Gems")),
                "CompleteTastBtn", Ui<Button>(f).gameObject, "TimerText", Ui<TextMeshProUGUI>(f).gameObject,
                "TimerBtn", Ui<Button>(f).gameObject, "TimerDoneBtn", Ui<Button>(f).gameObject,
                "_EarnStarAnimation", Ui<FlyAndFadeAnimation>(f, "_text", Ui<TextMeshProUGUI>(f), "_img", Ui<Image>(f)),
                "_checkMarkAnimation", Ui<CheckMarkAnimation>(f, "_animation", Ui<SkeletonGraphic>(f)), "_starTransform", f);
            With(tab, "taskFieldPrefab", field, "taskFieldsParent", new GameObject("Fields").transform,
                "_parentForStarEarnAnimation", new GameObject("Stars").transform, "_chapterName", Ui<TextMeshProUGUI>(t),
                "_chaterProgress", Ui<Image>(t), "_rewardIcons", new[] { Ui<Image>(t), Ui<Image>(t), Ui<Image>(t) });
            // One slot under the tab slots parent, matching the one tab button setting given to
            // the creator.
            var slots = new GameObject("TabSlots").transform;
            new GameObject("Slot").transform.SetParent(slots);
            var button = Ui<QuestBookTabButton>(PrefabShelf());
            var b = button.transform;
            With(button, "activeView", Ui<QuestBookTabButtonView>(b, "iconImage", Ui<Image>(b), "nameLocalize", Ui<Localize>(b)),
                "inactiveView", Ui<QuestBookTabButtonView>(b, "iconImage", Ui<Image>(b), "nameLocalize", Ui<Localize>(b)),
                "button", Ui<Button>(b), "alert", new GameObject("Alert"));
            var creator = With(new QuestBookTabButtonsCreator(), "tabsButtonsParent", slots, "tabButtonPrefab", button,
                "settings", new List<QuestBookTabButtonSettings> { new QuestBookTabButtonSettings { nameLocalizationKey = "TASKS" } });
            return With(book, "restaurantName", Ui<TextMeshProUGUI>(t), "restaurantImage", Ui<Image>(t),
                "tabs", new List<QuestBookTab> { tab }, "tabButtonsCreator", creator);
        }

        /// <summary>Taps the dialog until its last replica is shown and tapped away.</summary>
        protected static void ClickThrough(DialogPopup dialog)
        {
            // At most 20 taps, 10 steps apart. The "is true" test is false for a missing or null
            // value, so the loop goes on until the popup reports that it waits for the close.
            for (var i = 0; i < 20 && !(Get(dialog, "_waitForClose") is true); i++)
            {
                dialog.OnClickHandler();
                Step(10);
            }
            Assert.IsTrue(Get(dialog, "_waitForClose") is true, "The dialog did not come to its end.");
        }

        protected static bool IsOpened(Popup popup)
        {
            // A popup counts as opened only while its private state holds an OpenedPopupState.
            return Get(popup, "state") is Popup.OpenedPopupState;
        }
    }

    public class TasksTests : CityPopupsTest
    {
        /// <summary>
        /// Task 3 asks the player's name, plays Dialog1 (whose last replica starts task 1), spends its 2 stars, pays
        /// its 30 coins, unlocks the Bakery (its unlock quest) and, as the chapter's first reward mark, reopens the
        /// quest book on the tasks tab, which shows task 1.
        /// </summary>
        [Test]
        public void CompletingATaskRunsItsPostActionsAndReopensTheBook()
        {
            var input = AddInputPopup();
            var dialog = AddDialogPopup();
            var book = AddQuestBook();
            AddPopup<ChapterRewardPopup>("chapterReward");
            WakePopups(popupsRoot);
            // Five stars in and task 3's 2 stars out leave 3.
            UserResources.main.ChangeCurrencyAmount(Currency.Stars, 5, false);
            var coins = UserResources.main.totalCoins;
            var tasks = GameState.main.TasksController;
            tasks.ActivateTask("3");

            tasks.CompleteTask(tasks.ById("3"));
            // The post actions run in order, each waiting for the previous popup: the name input,
            // then the dialog, then the reopened quest book.
            StepUntil(() => IsOpened(input));
            ((TMP_InputField)Get(input, "input")).text = "Alice";
            input.OnOkButtonClick();
            StepUntil(() => IsOpened(dialog));
            ClickThrough(dialog);
            StepUntil(() => IsOpened(book));

            Assert.AreEqual("Alice", Profile.main.PlayerName);
            Assert.AreEqual(3, UserResources.main.totalStars);
            Assert.AreEqual(coins + 30, UserResources.main.totalCoins);
            Assert.IsTrue(tasks.IsTaskCompleted("3"));
            Assert.IsTrue(Profile.main.IsUnlock("Bakery"));
            Assert.AreEqual(1, Profile.main.Chapters.GetChapterProgress(Profile.main.Chapters.CurrentChapterID));
            Assert.AreEqual(new[] { "1" }, tasks.GetActiveTasks().Select(t => t.id).ToArray());
            // The book's task cards are read from taskFieldsParent, where the tab placed the card
            // of task 1.
            var fields = ((Transform)Get(book.GetComponentInChildren<TasksTab>(true), "taskFieldsParent")).GetComponentsInChildren<TaskField>();
            Assert.AreEqual(new[] { "1" }, fields.Select(f => f.CurrentData.id).ToArray());
        }
    

        /// <summary>Task 2 costs 2 stars; with 1 star (and no attempts left) its card's button completes nothing.</summary>
        [Test]
        public void WithTooFewStarsTheTaskIsNotCompleted()
        {
            var book = AddQuestBook();
            WakePopups(popupsRoot);
            UserResources.main.ChangeCurrencyAmount(Currency.Stars, 1, false);
            for (var i = 0; i < 5; i++) Profile.main.RemoveAttempt();
            GameState.main.TasksController.ActivateTask("2");
            PopupController.main.AddToQueue<QuestBookPopup>();
            StepUntil(() => IsOpened(book));
            // UpdateUI is called once the book is open, so the tasks tab fills its cards before
            // one is pressed.
            book.UpdateUI(QuestBookTabType.Tasks, null);
            Step();

            var fields = (Transform)Get(book.GetComponentInChildren<TasksTab>(true), "taskFieldsParent");
            fields.GetComponentInChildren<TaskField>().CompleteTask();
            // The book closes after the press, yet task 2 stays incomplete and the single star is
            // untouched.
            StepUntil(() => !book.gameObject.activeSelf);

            Assert.IsFalse(GameState.main.TasksController.IsTaskCompleted("2"));
            Assert.AreEqual(1, UserResources.main.totalStars);
        }

        /// <summary>Chapter_1: a reward after task 1 and after task 2, each once, and the last at its third task,
        /// which opens Chapter_2.</summary>
        [Test]
        public void ChapterRewardsFallAtTheTwoMarksAndAtTheEnd()
        {
            var chapters = Profile.main.Chapters;
            var rewards = new List<int>();
            for (var task = 0; task < 3; task++)
            {
                // Each pass marks one task done, reads the reward index due, marks that reward
                // taken and reads again; -1 means no reward is due.
                Profile.main.CompleteTaskDone();
                var index = chapters.GetChapterRewardIndex("Chapter_1");
                rewards.Add(index);
                Profile.main.SetChapterReward("Chapter_1", index);
                rewards.Add(chapters.GetChapterRewardIndex("Chapter_1"));
            }

            // The passes give 0, 1 and 2 before marking and -1 after each, so every reward is
            // given once.
            Assert.AreEqual(new[] { 0, -1, 1, -1, 2, -1 }, rewards.ToArray(), "the last reward too is taken once, after Chapter_2 opens");
            Assert.AreEqual("Chapter_2", chapters.CurrentChapterID);
        }
    }
}
