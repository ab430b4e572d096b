/*
 * Builds city UI pieces by hand on inactive objects: HUD widgets, the lives popup, the store, the
 * dialog popup, and the settings and input pair. Each is wired through Set before it wakes, and
 * the tests check the flows that cross between popups. Every popup reports its Id into `queued`
 * through onAddedToQueue, so the assertions read the order in which popups joined the queue. A
 * message opened out of queue keeps the later popups waiting, so that order stays visible. The
 * second class follows the quest book from the HUD button, through a task card's completion and
 * its follow-up popups, to the chapter reward.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Core;
using Core.UI;
using Game;
using Game.Boosters;
using Game.CityScene.Loading;
using Game.Profiles;
using NUnit.Framework;
using TMPro;
using UI;
using UI.City;
using UI.City.AttemtsRestore;
using UI.City.DailyBonus;
using UI.City.Dialogs;
using UI.City.Settings;
using UI.City.Store;
using UI.City.Tasks;
using UnityEngine;
using UnityEngine.UI;

namespace Tests
{
    /// <summary>City HUD buttons and widgets, pre-level boosters, rename in the settings, arrival with no lives.</summary>
    public class CityGapsTests : CitySceneTest
    {
        /// <summary>
        /// Ids are added in the order the popups join the queue. StartPopupsAndListen clears the
        /// list before subscribing.
        /// </summary>
        private readonly List<string> queued = new List<string>();
        private CityHUD hud;

        /// <summary>A UI object under the parent, its fields set before it wakes.</summary>
        private static T Ui<T>(Transform parent, params object[] fields) where T : Component
        {
            // The object is created with a RectTransform and kept inactive while the name/value
            // pairs are set. The loop condition i + 1 < Length ignores a trailing unpaired entry.
            // Because of that, passing no fields just creates and wakes the component.
            var go = new GameObject(typeof(T).Name, typeof(RectTransform));
            go.SetActive(false);
            if (parent != null) go.transform.SetParent(parent, false);
            var component = go.AddComponent<T>();
            for (var i = 0; i + 1 < fields.Length; i += 2) Set(component, (string)fields[i], fields[i + 1]);
            go.SetActive(true);
            return component;
        }

        private void StartPopupsAndListen()
        {
            // The subscription covers every popup under the root, inactive ones included. Clearing
            // first keeps a second call from mixing in earlier entries.
            StartPopups();
            queued.Clear();
            foreach (var popup in popups.GetComponentsInChildren<Popup>(true)) popup.onAddedToQueue += p => queued.Add(p.Id);
        }

        private void StartHud()
        {
            hud = MakeHud();
            hud.gameObject.SetActive(true);
        }

        /// <summary>The lives popup with its gem and video restore buttons.</summary>
        private void AddLivesPopup()
        {
            var popup = AddPopup<AttemptRestorePopup>("videoAttempts");
            var assembly = typeof(AttemptRestorePopup).Assembly;
            // The restore handlers are plain objects, not components. They are created from their
            // type names in the popup's assembly and filled through Set. Set returns its target,
            // which lets the calls chain.
            var forGems = Activator.CreateInstance(assembly.GetType("UI.City.AttemtsRestore.ForGemsRestore"));
            Set(Set(forGems, "_btn", Ui<Button>(popup.transform)), "_priceText", Text(popup.transform));
            var forVideo = Activator.CreateInstance(assembly.GetType("UI.City.AttemtsRestore.FreeForVideoRestore"));
            Set(forVideo, "_btn", Ui<Button>(popup.transform));
            Set(Set(popup, "_gemRestore", forGems), "_freeRestore", forVideo);
        }

        /// <summary>The store with its boosters, coins and crystals pages (no slots), and the purchases manager.</summary>
        private StorePopup AddStore()
        {
            // The purchases manager gets settings with an empty product list and sits on its own
            // object with no parent.
            var inapps = ScriptableObject.CreateInstance<InappSettings>();
            inapps.inapps = new List<InappParameters>();
            Ui<IAPManager>(null, "inappSettings", inapps);
            var store = AddPopup<StorePopup>("store");
            var pages = new List<StorePage>();
            var buttons = new List<Image>();
            // Each store page gets one tab Image with a Button, so pages and pagesButtons line up
            // by index in Boosters, Coins, Crystals order.
            foreach (var type in new[] { StorePageType.Boosters, StorePageType.Coins, StorePageType.Crystals })
            {
                pages.Add(Ui<StorePage>(store.transform, "type", type, "waitMessage", Child(store.transform, "Wait")));
                buttons.Add(Ui<Image>(store.transform));
                buttons[buttons.Count - 1].gameObject.AddComponent<Button>();
            }
            return Set(Set(store, "pages", pages), "pagesButtons", buttons);
        }

        private static bool PageShown(StorePopup store, StorePageType type)
        {
            // List.Find returns null when no page has the type, so asking for a type the store
            // lacks throws here.
            return ((List<StorePage>)Get(store, "pages")).Find(p => p.type == type).gameObject.activeSelf;
        }

        private void AddDialogPopup()
        {
            var popup = AddPopup<DialogPopup>("dialog");
            var t = popup.transform;
            // The field's declared type is read by reflection, and the object is created with
            // nonPublic true, which also accepts a non-public constructor.
            var coins = Activator.CreateInstance(typeof(DialogPopup).GetField("_coinsReward", BindingFlags.Instance | BindingFlags.NonPublic).FieldType, true);
            Set(coins, "_coinRewardTransform", Ui<Image>(t).rectTransform);
            var cards = Ui<TasksCardVisualizer>(t);
            // The two task cards each get their own name label.
            Set(cards, "_cards", new[] { Ui<TaskIntroduceCard>(cards.transform, "_taskName", Text(t)), Ui<TaskIntroduceCard>(cards.transform, "_taskName", Text(t)) });
            var actors = Set(Set(new ActorDialogManager(), "_leftActorImages", new[] { Ui<Image>(t), Ui<Image>(t) }),
                "_rightActorImages", new[] { Ui<Image>(t), Ui<Image>(t) });
            Set(popup, "_replicTeleType", Set(new ReplicDialogApearController(), "_textMeshPro", Text(t)));
            Set(popup, "_coinsReward", coins);
            Set(popup, "_tasksCardVisualizer", cards);
            Set(popup, "_actorManager", Set(actors, "_actorNameLabel", Text(t)));
            Set(popup, "_NameBox", Child(t, "NameBox").transform);
            Set(popup, "_mainDialogObjects", Child(t, "Main"));
        }

        /// <summary>
        /// Hearts and the task badge follow the profile; with no lives Play queues the lives popup instead of the level
        /// start; the coins and crystals buttons open the store on their pages. A message on screen holds the queue.
        /// </summary>
        [Test]
        public void HudWidgetsFollowTheProfileAndItsButtonsOpenTheirPopups()
        {
            // Hearts show "5" on a freshly loaded profile, and the task badge is hidden.
            LoadGame();
            Term("Notifications/PUSH_NOTIFICATION_4", "New task: %TASK_NAME%");
            MakeCanvas();
            AddPopup<MessagePopup>("message");
            var startLevel = AddStartLevelPopup();
            AddLivesPopup();
            var store = AddStore();
            StartPopupsAndListen();
            hud = MakeHud();
            var hearts = Text(hud.transform, "Hearts");
            var heartTime = Ui<TimeBar>(hud.transform, "_textTime", Text(hud.transform));
            Ui<HeartBar>(hud.transform, "heartAmmountText", hearts, "timeBar", heartTime);
            var badge = Child(hud.transform, "Badge");
            var bookButton = Ui<QuestBookButton>(hud.transform, "notification", badge);
            hud.gameObject.SetActive(true);
            Step();
            Assert.AreEqual("5", hearts.text);
            Assert.IsFalse(badge.activeSelf);

            // Activating task 1 shows the badge, and clicking the book button hides it again, with
            // no frame stepped between.
            GameState.main.TasksController.ActivateTask("1");
            Assert.IsTrue(badge.activeSelf);
            bookButton.OnPointerClick(null);
            Assert.IsFalse(badge.activeSelf);

            // From here on the message holds the queue, so popups asked for below only join it.
            popups.OpenOutOfQueue<MessagePopup>("message");
            // Five losses bring the hearts to 0.
            for (var i = 0; i < 5; i++) GameState.main.LoseLevel();
            Assert.AreEqual("0", hearts.text);
            // With no lives, Play queues the lives popup as the first entry, and the start popup
            // stays inactive.
            hud.GetComponentInChildren<PlayButton>().OnPointerClick(null);
            // The coins page is already shown before any frame runs. After the crystals button and
            // five frames, only the crystals page is shown.
            hud.OnOpenCoinsStore();
            Assert.IsTrue(PageShown(store, StorePageType.Coins));
            hud.OnOpenCrystalsStore();
            Step(5);

            Assert.IsTrue(PageShown(store, StorePageType.Crystals));
            Assert.IsFalse(PageShown(store, StorePageType.Coins));
            Assert.AreEqual("videoAttempts", queued[0]);
            CollectionAssert.Contains(queued, "store");
            Assert.IsFalse(startLevel.gameObject.activeSelf);
            CollectionAssert.IsEmpty(errors);
        }

        /// <summary>
        /// Level 3 unlocks NeatCooking, JazzBand and MasterChef with a pack each (DBoostersInfo). An owned booster picked on
        /// the start popup is marked for the level; one with none left opens the store's boosters page, and closing the
        /// store brings the start popup back with the pick kept.
        /// </summary>
        [Test]
        public void APickedBoosterIsMarkedForTheLevelAndWithNoneTheBoosterStoreOpens()
        {
            LoadGame();
            // Two unlocks reach level 3, where the boosters are unlocked.
            Profile.main.UnlockNextLevel();
            Profile.main.UnlockNextLevel();
            // Adding the negative of the current total leaves JazzBand at zero.
            Profile.main.AddBooster(Booster.JazzBand, -Profile.main.GetTotalBoostersOf(Booster.JazzBand));
            MakeCanvas();
            var startLevel = AddStartLevelPopup();
            var store = AddStore();
            StartPopups();
            StartHud();
            // The start popup's level label looks up this term.
            Term("UI/LEVEL", "Level {0}");
            hud.GetComponentInChildren<PlayButton>().OnPointerClick(null);
            Step(10);
            // The items are read by reflection. Item 2 is MasterChef, showing 3 owned, and item 1
            // is JazzBand, which now has none.
            var items = (List<SelectableBoosterItem>)Get(startLevel, "boosterItems");
            Assert.AreEqual("3", ((TextMeshProUGUI)Get(items[2], "amountField")).text);

            startLevel.OnBoosterClicked(items[2]);
            Assert.IsTrue(GameState.main.BoosterActiveStatus.Check(Booster.MasterChef));
            Assert.IsTrue(((GameObject)Get(items[2], "inUseIcon")).activeSelf);
            // JazzBand has none left, so the click swaps the start popup for the store, and
            // JazzBand is not marked for the level.
            startLevel.OnBoosterClicked(items[1]);
            StepUntil(() => store.gameObject.activeSelf && !startLevel.gameObject.activeSelf, 60);
            Assert.IsTrue(PageShown(store, StorePageType.Boosters));
            Assert.IsFalse(GameState.main.BoosterActiveStatus.Check(Booster.JazzBand));

            // Closing the store brings the start popup back, and the MasterChef pick is still
            // marked there and in the game state.
            popups.Close("store");
            StepUntil(() => startLevel.gameObject.activeSelf && !store.gameObject.activeSelf, 60);
            Assert.IsTrue(((GameObject)Get(items[2], "inUseIcon")).activeSelf);
            Assert.IsTrue(GameState.main.BoosterActiveStatus.Check(Booster.MasterChef));
            CollectionAssert.IsEmpty(errors);
        }

        /// <summary>The rename button (first under the popup's button list) asks the name; OK saves it and the settings return.</summary>
        [Test]
        public void RenameAsksTheNameAndSavesIt()
        {
            LoadGame();
            MakeCanvas();
            var settings = AddPopup<SettingsPopup>("settings");
            var list = Child(settings.transform, "Buttons").transform;
            // Six buttons each get a text child. The rename button is expected to be the first
            // child of the list.
            for (var i = 0; i < 6; i++) Text(Ui<Button>(list).transform);
            Set(settings, "_btnsTransform", list);
            var input = AddPopup<InputPopup>("input");
            // The input popup's field, header, label and OK button are set before StartPopups
            // wakes it.
            var field = Ui<TMP_InputField>(input.transform);
            Set(input, "input", field);
            Set(input, "header", Text(input.transform));
            Set(input, "acceptLabel", Text(input.transform));
            Set(input, "okBtn", Ui<Button>(input.transform));
            AddStartLevelPopup();
            StartPopups();
            StartHud();
            hud.OnOpenSettings();
            StepUntil(() => settings.gameObject.activeSelf, 30);
            Step(10);

            list.GetChild(0).GetComponent<Button>().onClick.Invoke();
            StepUntil(() => input.gameObject.activeSelf, 60);
            Step(10);
            // The field opens filled with the current player name.
            Assert.AreEqual("Master", field.text);
            field.text = "Bella";
            input.OnOkButtonClick();
            StepUntil(() => settings.gameObject.activeSelf, 60);

            // Clearing the static instance means the next Profile.main read is a fresh instance
            // rather than the one just changed.
            SetStatic(typeof(Profile), "_main", null);
            Assert.AreEqual("Bella", Profile.main.PlayerName);
            CollectionAssert.IsEmpty(errors);
        }

        /// <summary>
        /// Back in the city after level 2 took the last life, with yesterday's bonus ready and a dialog left unfinished: the
        /// lives popup, then the daily bonus, then the dialog, and no lost-life notice.
        /// </summary>
        [Test]
        public void WithNoLivesTheLivesPopupComesBeforeTheBonusAndTheUnfinishedDialog()
        {
            // The daily bonus timer is created before the game loads, and this arrival is expected
            // to queue the bonus popup.
            InGameTimers.main.CreateTimer("daily_bonus_timer", 3600f);
            LoadGame();
            // Level 2 is unlocked and started, and five losses take every life.
            Profile.main.UnlockNextLevel();
            GameState.main.PrepareStartLevel();
            for (var i = 0; i < 5; i++) GameState.main.LoseLevel();
            // The dialog id set here is expected to stay as the unfinished dialog after the
            // arrival.
            Profile.main.SetDialogId("Dialog3");
            var noted = 0;
            Messenger.AddListener("ATTEMPT_LOSE_LAST_LEVEL", () => { noted++; });
            MakeCanvas();
            AddPopup<MessagePopup>("message");
            AddPopup<DailyBonusPopup>("dailyBonus");
            AddLivesPopup();
            AddDialogPopup();
            AddStartLevelPopup();
            StartPopupsAndListen();
            StartHud();
            var loader = Make<ObjectsLoader>();
            loader.enabled = false;
            // The auto-property's backing field is set directly, so the arrival sees a finished
            // build. The disabled loader never runs its own update.
            Set(loader, "<IsFinishBuildScene>k__BackingField", true);
            popups.OpenOutOfQueue<MessagePopup>("message");

            MakeInactive<CityAutoBehaviour>("CityAutoBehaviour", null, "hud", hud, "citySceneLoader", loader).gameObject.SetActive(true);
            Step(5);

            // The lives popup comes first, and no lost-life message is sent, even though the last
            // level was lost.
            CollectionAssert.AreEqual(new[] { "videoAttempts", "dailyBonus", "dialog" }, queued);
            Assert.AreEqual(0, noted);
            Assert.AreEqual("Dialog3", Profile.main.notFinishDialog);
            CollectionAssert.IsEmpty(errors);
        }

        /// <summary>
        /// With the hosts redirected, the store page on the server stand-in names 1.25.0, above the build's 1.24.566: the
        /// arrival opens the update popup and shows the HUD's new-version button. "Later" is saved in PlayerPrefs, and the
        /// next arrival, given the known answer at once, does not ask again.
        /// </summary>
        [Test]
        public void ANewerStoreVersionOpensTheUpdatePopupAndLaterSkipsTheNextArrival()
        {
            // The using block disposes the redirected server when the test ends, whatever the
            // outcome.
            using (var server = RedirectedServer())
            {
                LoadGame();
                MakeCanvas();
                var update = AddPopup<UpdateAppPopup>("updateApp");
                AddStartLevelPopup();
                StartPopupsAndListen();
                StartHud();
                var button = (GameObject)Get(hud, "newVersionButton");
                var loader = Make<ObjectsLoader>();
                loader.enabled = false;
                Set(loader, "<IsFinishBuildScene>k__BackingField", true);
                var arrival = MakeInactive<CityAutoBehaviour>("CityAutoBehaviour", null, "hud", hud, "citySceneLoader", loader);
                arrival.gameObject.SetActive(true);
                // One request to the store's details path is expected, and the HUD's new-version
                // button is shown.
                StepUntilAnswered(() => update.gameObject.activeSelf);
                Assert.AreEqual(1, server.Count("GET", "/store/apps/details"));
                Assert.IsTrue(button.activeSelf);

                update.OnPressLaterBtn();
                // The saved value is the store's version followed by "_later".
                Assert.AreEqual("1.25.0_later", PlayerPrefs.GetString("SHOW_LATER_UPDATE"));
                // The first arrival is destroyed, and the queue record is cleared after ten
                // frames. What follows then shows only what the second arrival queues.
                UnityEngine.Object.Destroy(arrival.gameObject);
                Step(10);
                queued.Clear();
                MakeInactive<CityAutoBehaviour>("CityAutoBehaviour", null, "hud", hud, "citySceneLoader", loader).gameObject.SetActive(true);
                Step(2);
                CollectionAssert.DoesNotContain(queued, "updateApp");
                // On the second arrival the new-version button stays hidden.
                Assert.IsFalse(button.activeSelf);
                CollectionAssert.IsEmpty(errors);
            }
        }
    }
}

namespace Tests
{
    /// <summary>The player's path through the quest book: the HUD opens it, a card's button completes the task.</summary>
    public class QuestBookClickTests : CityPopupsTest
    {
        /// <summary>
        /// The cached GlobalSettings is cleared and a new one registered with short popup timings,
        /// so scaling and fading finish in a few frames. Play's animation delay is set to 3 s.
        /// </summary>
        [SetUp]
        public void PlayButtonSettings()
        {
            SetStatic(typeof(GlobalSettings), "instance", null);
            var settings = ScriptableObject.CreateInstance<GlobalSettings>();
            settings.uiSettings = new UISettings { popupScalingTime = 0.1f, popupFadeOutTime = 0.05f, playButtonAnimationDelay = 3f };
            Resources.Register("GlobalSettings", settings);
        }

        /// <summary>The HUD with its counters, version button, Play button and daily bonus timer.</summary>
        private static CityHUD Hud()
        {
            // The HUD is built inactive. Its three counters each wrap a TMP text in a
            // BE.TextMeshBENumber. The new-version button is a bare object outside the HUD. Play
            // sits on an Image with a TMP child, and the daily bonus timer has a TimeBar with its
            // own text. The HUD wakes only after all of these exist.
            var go = new GameObject("CityHUD", typeof(RectTransform));
            go.SetActive(false);
            var hud = go.AddComponent<CityHUD>();
            foreach (var counter in new[] { "coinsAmount", "gemsAmount", "starsAmount" })
                Set(hud, counter, Ui<BE.TextMeshBENumber>(go.transform, "textMesh", Ui<TextMeshProUGUI>(go.transform)));
            Set(hud, "newVersionButton", new GameObject("NewVersionButton"));
            Ui<TextMeshProUGUI>(Ui<Image>(go.transform).gameObject.AddComponent<PlayButton>().transform);
            var timer = Ui<DailyBonusTimer>(go.transform);
            timer.timeBar = Ui<TimeBar>(timer.transform);
            Ui<TextMeshProUGUI>(timer.timeBar.transform);
            go.SetActive(true);
            return hud;
        }

        private InputPopup input;
        private DialogPopup dialog;
        private UI.City.QuestBook.QuestBookPopup book;
        private ChapterRewardPopup reward;

        /// <summary>The book, its popups and the HUD; the given tasks active and the stars to pay for them; the book opened.</summary>
        private Transform OpenBook(int stars, params string[] tasks)
        {
            // The input and dialog popups are added first, and the quest book gets the id
            // "questbook".
            input = AddInputPopup();
            dialog = AddDialogPopup();
            book = Set(AddQuestBook(), "id", "questbook");
            // The task card's check mark is a skeleton with its three animations.
            var card = (TaskField)Get(book.GetComponentInChildren<TasksTab>(true), "taskFieldPrefab");
            // The check mark's skeleton is reached through two nested private fields. It gets an
            // empty data asset with three 0.5 s animations under the names the card plays.
            var checkMark = (Spine.Unity.SkeletonGraphic)Get(Get(card, "_checkMarkAnimation"), "_animation");
            checkMark.skeletonDataAsset = ScriptableObject.CreateInstance<Spine.Unity.SkeletonDataAsset>();
            foreach (var animation in new[] { "check_paint", "check_stay", "check_none" })
                checkMark.skeletonDataAsset.animations.Add(new Spine.Unity.SkeletonDataAsset.AnimationInfo { name = animation, duration = 0.5f });
            reward = AddPopup<ChapterRewardPopup>("chapterReward");
            var r = reward.transform;
            // Both the start and end positions of the reward are its own transform.
            With(reward, "header", Ui<RectTransform>(r), "tapToContinue", Ui<TextMeshProUGUI>(r), "amount", Ui<TextMeshProUGUI>(r),
                "rewardBoxIcon", Ui<Image>(r), "backAnim", Ui<RectTransform>(r), "rewardIcon", Ui<Image>(r), "startPos", r, "endPos", r);
            AddPopup<StartLevelPopup>("startLevel");
            // The scene's effects hold their star settings and a curve for each flight.
            var effects = popupsRoot.GetComponentInChildren<UI.UIEffects.FlyingTweenFabric>(true);
            With(effects, "EarnStarSettings", new UI.UIEffects.EarnStarSettings());
            foreach (var curves in new[] { "curvasToQuestBookBtn", "curveToCompleteBtn", "curvasToCenterScreen" })
            {
                var curve = Ui<BezierCurve>(effects.transform);
                curve.AddPointAt(Vector3.zero);
                curve.AddPointAt(Vector3.one);
                Set(effects, curves, new[] { curve });
            }
            // The popups wake only after every field above is set.
            WakePopups(popupsRoot);
            var icons = ScriptableObject.CreateInstance<IconsCollection>();
            icons.DailyBonusIcons = new List<Sprite>();
            // The icons provider gets a collection with an empty daily bonus icon list.
            Set(Singleton<IconsCollectionProvider>.main, "_collection", icons);
            var hud = Hud();
            // The given stars are added before the tasks activate, so the cards open able to be
            // paid for.
            UserResources.main.ChangeCurrencyAmount(Currency.Stars, stars, false);
            foreach (var task in tasks)
                GameState.main.TasksController.ActivateTask(task);

            // The book is opened through the HUD. The wait gives up after 60 frames if the task
            // cards never reach one per active task.
            hud.OnOpenQuestBook();
            StepUntil(() => IsOpened(book));
            var fields = (Transform)Get(book.GetComponentInChildren<TasksTab>(true), "taskFieldsParent");
            StepUntil(() => fields.GetComponentsInChildren<TaskField>().Length == tasks.Length, 60);
            return fields;
        }

        /// <summary>
        /// Task 3 (2 stars, 30 coins; name input and Dialog1) is the chapter's first: after the card's star animation and
        /// its post-actions the task is completed, and the reopened book pays the chapter's first reward (100 coins) and
        /// brings the chapter reward popup.
        /// </summary>
        [Test]
        public void ClickingACompletableTaskCompletesItAndTheChapterRewardFollows()
        {
            // 2 stars pay exactly for task 3. Afterwards stars are 0, and coins are up by 30 from
            // the task plus 100 from the chapter's first reward.
            var fields = OpenBook(2, "3");
            var coins = UserResources.main.totalCoins;
            var tasks = GameState.main.TasksController;
            // The task completes through its post-actions: the name input opens within 300 frames,
            // then OK and the dialog clicked through. The reward popup is awaited for up to 600
            // frames.
            fields.GetComponentInChildren<TaskField>().CompleteTask();
            StepUntil(() => IsOpened(input), 300);
            input.OnOkButtonClick();
            StepUntil(() => IsOpened(dialog));
            ClickThrough(dialog);
            StepUntil(() => IsOpened(reward), 600);

            Assert.IsTrue(tasks.IsTaskCompleted("3"));
            Assert.AreEqual(0, UserResources.main.totalStars);
            Assert.AreEqual(coins + 30 + 100, UserResources.main.totalCoins);
            Assert.IsTrue(Profile.main.Chapters.RewardIsReceived("Chapter_1", 0));
            Assert.AreEqual("100", ((TextMeshProUGUI)Get(reward, "amount")).text);
        }

        /// <summary>Task 2 has no name input and no dialog: the book, still open when the task completes, reopens after closing.</summary>
        [Test]
        public void ATaskWithoutAPopupStepReopensTheBookAndTheChapterRewardFollows()
        {
            // With 6 stars, completing task 2 leaves 4, so it costs 2. It pays 5 gems, and the
            // chapter reward of 100 coins follows, even though task 3 stays active.
            var fields = OpenBook(6, "2", "3");
            var coins = UserResources.main.totalCoins;
            var gems = UserResources.main.totalGems;
            fields.GetComponentsInChildren<TaskField>().First(f => f.CurrentData.id == "2").CompleteTask();
            StepUntil(() => IsOpened(reward), 600);

            Assert.AreEqual(4, UserResources.main.totalStars);
            Assert.AreEqual(gems + 5, UserResources.main.totalGems);
            Assert.AreEqual(coins + 100, UserResources.main.totalCoins);
        }
    }
}
