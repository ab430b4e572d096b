/*
 * Builds a kitchen level for every test from objects made in code, and runs the game's own loading
 * path on them. KitchenSetUp clears static state and bundles, registers settings assets under
 * resource names, and fills a KitchenSettings with a pan, a trash bin and one visitor.
 * CookPancakes, CookOnAGriddle and PourJuice add utensils, upgrades and layout places to that
 * kitchen. StartKitchen then hands the kitchen over as downloaded bundles and steps frames until
 * the builder finishes. Blank, Prefab, Asset, Spine and Child make the placeholder objects that
 * fill serialized fields, Tap and TapAt feed pointer events straight to handlers, and Opened waits
 * for a popup.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Core;
using Core.AssetsManager;
using Core.UI;
using Game;
using Game.Kitchen;
using Game.Kitchen.Products;
using Game.Kitchen.Upgrades;
using Game.Kitchen.Utensils;
using Game.Kitchen.Visitors;
using Game.Kitchen.Visitors.Animations;
using Game.Kitchen.Visitors.Data;
using Game.Levels;
using Game.Profiles;
using NUnit.Framework;
using Spine.Unity;
using UI;
using UI.Kitchen;
using UI.Kitchen.BoostersDialogs;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;

namespace Tests
{
    /// <summary>
    /// The kitchen level as the game joins it: a small KitchenSettings with blank placeholder art and utensil
    /// prefabs, handed in as the loaded "pancakes" and "visitors" bundles; the "KitchenLevel" scene with its camera,
    /// event system, HUD, popups and LevelBuilderBehaviour; then SceneLoader's kitchen steps (kitchen config,
    /// scene load, Init) with frames stepped until the level is built. Tests change <see cref="kitchen"/> and the
    /// prefabs before calling <see cref="StartKitchen"/>.
    /// </summary>
    public abstract class KitchenFixture : GameTest
    {
        /// <summary>
        /// Its lower-case form, "pancakes", names the kitchen bundle in StartKitchen; the profile
        /// also unlocks the kitchen by this id.
        /// </summary>
        protected const string KitchenId = "Pancakes";

        /// <summary>Inactive holder of every prefab and asset, as bundle content that no scene load destroys.</summary>
        protected Transform prefabs;
        /// <summary>
        /// StartKitchen puts this asset into the kitchen bundle. The helper methods append to its
        /// upgrades and layout, so every change must come before StartKitchen.
        /// </summary>
        protected KitchenSettings kitchen;
        protected VisitorSettings visitorSettings;
        /// <summary>
        /// The one raw ingredient. The pan, the stove's transition, the griddle slots and the tray
        /// all refer to this same instance.
        /// </summary>
        protected Ingredient dough;
        /// <summary>
        /// The IngredientBowl named "pan" that gives out dough; CookPancakes marks it as holding a
        /// product base.
        /// </summary>
        protected IngredientBowl stovePrefab;
        protected TrashBin trashBinPrefab;
        /// <summary>
        /// Each entry goes into the "visitors" bundle under its object name.
        /// </summary>
        protected List<GameObject> visitorPrefabs = new List<GameObject>();
        /// <summary>
        /// BuildKitchenScene sets this, and StartKitchen looks it up again in the loaded scene.
        /// </summary>
        protected LevelBuilderBehaviour builder;
        /// <summary>
        /// Taken from the builder's object only after IsFinishBuildScene turns true.
        /// </summary>
        protected LevelController level;
        protected KitchenHUD hud;

        [SetUp]
        public void KitchenSetUp()
        {
            // Unloads every bundle the previous test left, together with its loaded objects.
            AssetBundle.UnloadAllAssetBundles(true);
            // Clears the static GlobalSettings instance and SceneLoader's builder, so no object
            // from a previous test is reused.
            SetStatic(typeof(GlobalSettings), "instance", null);
            SetStatic(typeof(SceneLoader), "SceneBuilder", null);
            // Back to 1, since tests such as the goals test change it.
            Visitor.PriceFactor = 1;
            AssetBundlesConfig.SetResourcesUrl("http://127.0.0.1:9", "Release", "latest", Application.platform);

            // Prefabs under an inactive holder are inactive in the hierarchy, so they get no Awake
            // until they are instantiated. DontDestroyOnLoad keeps the holder through the
            // single-mode scene load.
            var holder = new GameObject("Prefabs");
            holder.SetActive(false);
            UnityEngine.Object.DontDestroyOnLoad(holder);
            prefabs = holder.transform;

            // The component is added and its settings filled while the object is inactive, so by
            // the time it is activated the settings are already in place.
            var tutorial = new GameObject("TutorialController");
            tutorial.SetActive(false);
            Set(tutorial.AddComponent<Game.Tutorial.TutorialController>(), "blocksSettings", ScriptableObject.CreateInstance<Game.Tutorial.Settings.TutorialBlocksSettings>());
            UnityEngine.Object.DontDestroyOnLoad(tutorial);
            tutorial.SetActive(true);
            visitorSettings = ScriptableObject.CreateInstance<VisitorSettings>();
            Resources.Register("VisitorSettings", visitorSettings);
            var boosters = Asset<Scripts.Game.BoostersSettings>("BoostersSettings");
            var parameters = (List<Scripts.Game.BoosterParameters>)Get(boosters, "_collection");
            // For every Booster value there is one parameter entry and one term, e.g. MoreTime
            // gets the key "BOOSTER_MoreTime" and the term "UI/BOOSTER_MoreTime" reading
            // "MoreTime", so any popup that names a booster has text.
            foreach (Game.Boosters.Booster type in Enum.GetValues(typeof(Game.Boosters.Booster)))
            {
                parameters.Add(new Scripts.Game.BoosterParameters { type = type, icon = BlankSprite(type.ToString()), kitchenLocalizedName = "BOOSTER_" + type });
                Term("UI/BOOSTER_" + type, type.ToString());
            }
            // Format strings with one argument each: the booster question and the level title.
            Term("UI/KITCHEN_USE_BOOSTER", "Use {0}?");
            Term("UI/LEVEL", "Level {0}");
            Resources.Register("BoostersSettings", boosters);
            var gameState = Prefab<GameState>("GameState");
            // The first name matches KitchenId.
            gameState.RestaurantNames = new[] { "Pancakes", "Bakery" };
            gameState.unlockData = new List<KitchenUIData>();
            Resources.Register("GameState", gameState.gameObject);
            var sounds = Prefab<Game.Audio.KitchenSoundController>("GameSounds");
            var audio = Asset<Game.Audio.KitchenAudioPack>("audio");
            // The pack is made in code and is never deserialized, so the after-load callback is
            // called by hand.
            audio.OnAfterDeserialize();
            Set(sounds, "audioPack", audio);
            Resources.Register("GameSounds", sounds.gameObject);
            var settings = Asset<GlobalSettings>("GlobalSettings");
            settings.LoaderScreenPrefab = Prefab<UI.Startup.LoaderScreen>("LoaderScreen");
            Resources.Register("GlobalSettings", settings);
            LoadConfigData();
            Profile.main.UnlockKitchen(KitchenId);

            dough = Asset<Ingredient>("dough");
            stovePrefab = Prefab<IngredientBowl>("pan");
            stovePrefab.ingredient = dough;
            trashBinPrefab = Prefab<TrashBin>("TrashBin");
            // The trash bin's skeleton has the single animation "open".
            Spine<SkeletonAnimation>(trashBinPrefab.transform, "open");
            visitorPrefabs.Add(VisitorPrefab("boy"));

            // A pans upgrade with two levels, both pointing at the pan prefab.
            var upgrade = Asset<SingleUtensilUpgrade>("pans_upgrades");
            upgrade.levels.Add(new SingleUpgradeLevel { utensil = stovePrefab });
            upgrade.levels.Add(new SingleUpgradeLevel { utensil = stovePrefab });
            kitchen = Asset<KitchenSettings>("PancakesSettings");
            kitchen.uniqueID = KitchenId;
            kitchen.table = Asset<Table>("table");
            // A single table sprite element; KitchenBuildTests finds it by the name "table_top".
            kitchen.table.elements = new[] { new TableElement { sprite = BlankSprite("table_top"), position = new Vector3(0, -2, 0) } };
            kitchen.table.layout = new Layout
            {
                elements = new[] { new LayoutElement { usedUtensil = stovePrefab, position = new Vector3(-1, -1, 0), scale = 1 } }
            };
            kitchen.visitorsPack = Asset<VisitorsPack>("visitors");
            // Two visitors in total, with a delta of 3 between them.
            kitchen.visitorsPack.totalVisitors = 2;
            kitchen.visitorsPack.deltaBetweenVisitors = 3;
            kitchen.upgradesPack = Asset<UpgradesPack>("upgrades");
            // Starts with only the pans upgrade; AddUpgrade and PourJuice append to it.
            kitchen.upgradesPack.upgrades = new Upgrade[] { upgrade };
            kitchen.trashbin = trashBinPrefab;
            kitchen.kitchenSoundKey = "PANCAKES_THEME";
            kitchen.trashBinPosition = new Vector2(3, -2);
        }

        /// <summary>
        /// Hands in the bundles as a finished download leaves them, registers the kitchen scene and runs
        /// SceneLoader's kitchen steps until the level is built.
        /// </summary>
        protected void StartKitchen(string levelId = "1")
        {
            // The level id is set before the config is fetched, so the id given here is the level
            // that gets built.
            var info = (LevelKitchenHelper)Profile.main.CurrentLevelInfo;
            info.CurrentLevelId = levelId;
            // Fills the downloader's private dictionary of loaded bundles, keyed by bundle name,
            // so the game finds both bundles as already downloaded. The kitchen bundle is named
            // "pancakes".
            var downloads = (Dictionary<string, AssetBundle>)Get(AssetBundleDownloader.main, "_loadedAssetBundles");
            var kitchenBundle = new AssetBundle(KitchenId.ToLower());
            kitchenBundle.AddAsset(kitchen.name, kitchen);
            downloads[kitchenBundle.name] = kitchenBundle;
            var visitorsBundle = new AssetBundle("visitors");
            foreach (var visitor in visitorPrefabs) visitorsBundle.AddAsset(visitor.name, visitor);
            downloads[visitorsBundle.name] = visitorsBundle;
            // Links the scene name to BuildKitchenScene, which fills the scene with its objects
            // when it loads.
            SceneManager.RegisterScene("KitchenLevel", BuildKitchenScene);

            // The order follows SceneLoader's steps: fetch the kitchen config and wait for it,
            // load the scene, hand its builder to SceneLoader, call Init, and wait for the build
            // to finish.
            GameState.main.GetCurrentKitchenConfig();
            StepUntil(() => !GameState.main.IsLoading);
            var loading = SceneManager.LoadSceneAsync("KitchenLevel", LoadSceneMode.Single);
            StepUntil(() => loading.isDone);
            // Looked up again so the field holds the builder that lives in the loaded scene.
            builder = UnityEngine.Object.FindObjectOfType<LevelBuilderBehaviour>();
            SceneLoader.SceneBuilder = builder;
            builder.Init();
            StepUntil(() => builder.IsFinishBuildScene);
            level = builder.GetComponent<LevelController>();
        }

        protected ComplexProduct pancake;
        protected IndependentCookingUtensil cookerPrefab;
        protected Tray trayPrefab;

        /// <summary>
        /// Puts on the table a stove that cooks the dough and a tray that makes cooked dough a pancake, each under its
        /// own upgrade opened with the kitchen (rows "pancakes_stoves_upgrades_1", "pancakes_trays_upgrades_1"), and
        /// makes the dough bowl the pancake's base, so visitors order pancakes. Call before <see cref="StartKitchen"/>.
        /// </summary>
        protected void CookPancakes()
        {
            // The pan is marked as holding a product base, so its dough can start a pancake.
            stovePrefab.containsProductBase = true;
            pancake = Asset<ComplexProduct>("01_01_01");
            pancake.canBeOrdered = true;
            // An empty transition list makes the pancake the end product.
            pancake.transitions = new ProductTransition[0];

            cookerPrefab = Make<IndependentCookingUtensil>("stove", prefabs);
            var sound = cookerPrefab.gameObject.AddComponent<Game.Audio.CookingUtensilSound>();
            // The sound keys are private, so they are set through reflection.
            Set(sound, "cookedDoneKey", "COOKED");
            Set(sound, "putProductKey", "PUT");
            Set(sound, "spoiledSoundKey", "SPOILED");
            var timer = Make<CookingTimer>("Timer", cookerPrefab.transform);
            // The same five animation names are used for both clock layers.
            var clock = new[] { "bg_static", "bg_anim", "bg_anim_colour", "timer_cook", "timer_burn" };
            timer.animationBackground = Spine<SkeletonAnimation>(timer.transform, clock);
            timer.animationForeground = Spine<SkeletonAnimation>(timer.transform, clock);
            var food = Make<Game.Kitchen.Utensils.Animators.SpriteCookingUtensilAnimator>("Food", cookerPrefab.transform);
            Blank(food);
            // The stove's single transition cooks the dough, driving its timer and its food
            // sprite.
            cookerPrefab.transitions = new[] { new CookingTransition { rawProduct = dough, timer = timer, animation = food } };

            var tray = new GameObject("tray");
            tray.transform.SetParent(prefabs, false);
            // The skeleton data is built on a child, moved onto the tray's root object, and the
            // child is destroyed. This leaves the tray's SkeletonAnimation on the same object as
            // the Tray.
            var skeleton = Spine<SkeletonAnimation>(tray.transform, "empty", "01_01_01");
            var data = skeleton.skeletonDataAsset;
            UnityEngine.Object.DestroyImmediate(skeleton.gameObject);
            SkeletonRenderer.AddSpineComponent<SkeletonAnimation>(tray, data);
            trayPrefab = tray.AddComponent<Tray>();
            trayPrefab.emptyAnimation = "empty";
            // The tray takes cooked dough only (useCookedIngredient) and turns it into the
            // pancake.
            trayPrefab.posssibleProductBases = new[] { new ProductTransition { ingredient = dough, useCookedIngredient = true, resultProduct = pancake } };
            // The TraySoundEffect is read from the object after Tray is added; it gets no special
            // sounds and one default key.
            tray.GetComponent<Game.Audio.TraySoundEffect>().specialSounds = new Game.Audio.TraySoundEffect.TrayClipSettings[0];
            tray.GetComponent<Game.Audio.TraySoundEffect>().defaultClipKey = "TRAY";

            // The stove goes to (0, -1, 0) and the tray to (1, -1, 0), beside the pan at (-1, -1,
            // 0).
            AddUpgrade("stoves_upgrades", cookerPrefab, new Vector3(0, -1, 0));
            AddUpgrade("trays_upgrades", trayPrefab, new Vector3(1, -1, 0));
        }

        /// <summary>A one-level upgrade of the kitchen that puts the utensil on the table at that place.</summary>
        protected void AddUpgrade(string name, Utensil utensil, Vector3 position)
        {
            var upgrade = Asset<SingleUtensilUpgrade>(name);
            upgrade.levels.Add(new SingleUpgradeLevel { utensil = utensil });
            // Arrays cannot grow, so each one is rebuilt with one more entry. Each call adds one
            // upgrade and one table place.
            kitchen.upgradesPack.upgrades = kitchen.upgradesPack.upgrades.Append(upgrade).ToArray();
            kitchen.table.layout.elements = kitchen.table.layout.elements
                .Append(new LayoutElement { usedUtensil = utensil, position = position, scale = 1 }).ToArray();
        }

        /// <summary>A finger's tap on the object, as the event system hands it to the object's pointer handlers.</summary>
        protected static void Tap(Component target)
        {
            // The pointer data carries no raycast. Every down handler on the target and its
            // children runs before any up handler, and no collider or camera is involved.
            var pointer = new PointerEventData(EventSystem.current);
            foreach (var handler in target.GetComponentsInChildren<IPointerDownHandler>()) handler.OnPointerDown(pointer);
            foreach (var handler in target.GetComponentsInChildren<IPointerUpHandler>()) handler.OnPointerUp(pointer);
        }

        protected CompositCookingUtensil griddlePrefab;

        /// <summary>
        /// Puts a griddle in the stove's place (and under the stove's upgrade row): a composite utensil whose two
        /// cooking slots, at x -0.6 and 0.6 of it, share one tap handler. Calls <see cref="CookPancakes"/>.
        /// </summary>
        protected void CookOnAGriddle()
        {
            // CookPancakes runs first so that the stove upgrade and the stove's layout place exist
            // to be replaced.
            CookPancakes();
            var go = new GameObject("griddle");
            go.transform.SetParent(prefabs, false);
            var handler = Make<CompositUtensilTapHandler>("Tap", go.transform);
            var slots = new ChildCookingUtensil[2];
            for (var i = 0; i < slots.Length; i++)
            {
                slots[i] = Make<ChildCookingUtensil>("Slot" + i, go.transform);
                // i × 1.2 − 0.6 puts slot 0 at x −0.6 and slot 1 at x 0.6.
                slots[i].transform.localPosition = new Vector3(i * 1.2f - 0.6f, 0, 0);
                slots[i].consumeOrder = i;
                // The sound component is read from the slot after ChildCookingUtensil is added,
                // not added here.
                var sound = slots[i].GetComponent<Game.Audio.CookingUtensilSound>();
                Set(sound, "cookedDoneKey", "COOKED");
                Set(sound, "putProductKey", "PUT");
                Set(sound, "spoiledSoundKey", "SPOILED");
                slots[i].transitions = new[] { CookingIn(slots[i].transform) };
            }
            griddlePrefab = go.AddComponent<CompositCookingUtensil>();
            griddlePrefab.rawProducts = new[] { dough };
            Set(griddlePrefab, "tapHandler", handler);
            Set(griddlePrefab, "slots", slots);
            // The griddle replaces the stove in upgrade level 0 and in the layout, so it takes the
            // stove's row and the place (0, -1, 0).
            var stoves = (SingleUtensilUpgrade)kitchen.upgradesPack.upgrades.First(u => u.name == "stoves_upgrades");
            stoves.levels[0].utensil = griddlePrefab;
            kitchen.table.layout.elements.First(e => e.usedUtensil == cookerPrefab).usedUtensil = griddlePrefab;
        }

        /// <summary>Dough's cooking in that place: its clock and its sprite.</summary>
        private CookingTransition CookingIn(Transform place)
        {
            // The same clock setup as the stove's, built under the given place.
            var timer = Clock(place);
            var food = Make<Game.Kitchen.Utensils.Animators.SpriteCookingUtensilAnimator>("Food", place);
            Blank(food);
            return new CookingTransition { rawProduct = dough, timer = timer, animation = food };
        }

        /// <summary>A cooking clock in that place, as the stove's.</summary>
        private static CookingTimer Clock(Transform place)
        {
            var timer = Make<CookingTimer>("Timer", place);
            var clock = new[] { "bg_static", "bg_anim", "bg_anim_colour", "timer_cook", "timer_burn" };
            timer.animationBackground = Spine<SkeletonAnimation>(timer.transform, clock);
            timer.animationForeground = Spine<SkeletonAnimation>(timer.transform, clock);
            return timer;
        }

        protected AutoCookingProduct juice;
        protected AutoUtensil juicerPrefab;

        /// <summary>
        /// Puts on the table a juicer that pours juice by itself in one slot (rows "pancakes_juicers_upgrades_1": 3 s,
        /// one slot; "pancakes_juices_upgrades_1": the juice at 4 coins). Call before <see cref="StartKitchen"/>.
        /// </summary>
        protected void PourJuice()
        {
            juice = Asset<AutoCookingProduct>("01_02_01");
            var go = new GameObject("juicer");
            go.transform.SetParent(prefabs, false);
            // The juicer's tap collider sits on a child named "Tap".
            Make<BoxCollider2D>("Tap", go.transform);
            var slot = new GameObject("Slot", typeof(SpriteRenderer));
            slot.transform.SetParent(go.transform, false);
            var look = slot.AddComponent<Game.Kitchen.Utensils.Animators.SpriteAutoUtensilSlotAnimator>();
            // A single sprite animation with the prefix "glass", the same prefix as the juices
            // upgrade's skinPrefix.
            look.animations = new[] { new Game.Kitchen.Utensils.Animators.AutoUtensilSlotSpriteAnimation { gradePrefix = "glass", emptySprite = BlankSprite("glass_empty"), fullSprite = BlankSprite("glass_full") } };
            var auto = slot.AddComponent<AutoUtensilSlot>();
            // The sound effect is read from the slot after AutoUtensilSlot is added.
            Set(slot.GetComponent<Game.Audio.AutoUtensilSlotSoundEffect>(), "cookedDoneKey", "COOKED");
            // The slot's private timer gets its own clock under the slot.
            Set(auto, "timer", Clock(slot.transform));
            juicerPrefab = go.AddComponent<AutoUtensil>();
            AddUpgrade("juicers_upgrades", juicerPrefab, new Vector3(2, -1, 0));
            var juices = Asset<UtensilSlotUpgrade>("juices_upgrades");
            // "juicer" is the same string as the juicer object's name.
            juices.utensilsIds = new[] { "juicer" };
            juices.levels = new[] { new UtensilSlotUpgradeLevel { skinPrefix = "glass", cookingStateAnimation = "pour", fullStateAnimation = "full", product = juice } };
            // Appended without a layout element, so this upgrade puts nothing on the table by
            // itself.
            kitchen.upgradesPack.upgrades = kitchen.upgradesPack.upgrades.Append(juices).ToArray();
        }

        /// <summary>A finger's tap at that point of the world, as the event system hands it to the object's handlers.</summary>
        protected static void TapAt(Component target, Vector3 point)
        {
            // Unlike Tap, the raycast carries a world position, so handlers that read where the
            // tap landed get that point.
            var pointer = new PointerEventData(EventSystem.current) { pointerCurrentRaycast = new RaycastResult { worldPosition = point } };
            foreach (var handler in target.GetComponentsInChildren<IPointerDownHandler>()) handler.OnPointerDown(pointer);
            foreach (var handler in target.GetComponentsInChildren<IPointerUpHandler>()) handler.OnPointerUp(pointer);
        }

        /// <summary>A term of the localization source, in English.</summary>
        protected static void Term(string term, string text)
        {
            // Replaces any existing term in the first source with an English-only entry.
            I2.Loc.LocalizationManager.Sources[0].terms[term] = new Dictionary<string, string> { { "en", text } };
        }

        /// <summary>The popup of that type, once it is open.</summary>
        protected static T Opened<T>() where T : Popup
        {
            var popup = PopupController.main.GetPopUpWindow<T>();
            // The popup is looked up first; then frames are stepped until it is active, with a
            // limit of 100 frames.
            StepUntil(() => popup.isActiveAndEnabled, 100);
            return popup;
        }

        /// <summary>What the kitchen scene holds.</summary>
        private void BuildKitchenScene()
        {
            var camera = Make<Camera>("Main Camera");
            // The MainCamera tag lets Camera.main return this camera.
            camera.tag = "MainCamera";
            camera.orthographicSize = 5;
            camera.transform.position = new Vector3(0, 0, -10);
            Make<EventSystem>("EventSystem");

            // The canvas and the level object stay inactive while popups, HUD and builder get
            // their fields. The canvas is activated first and the level second, so the builder
            // wakes with its HUD already active.
            var canvas = new GameObject("Canvas", typeof(RectTransform));
            canvas.SetActive(false);
            canvas.AddComponent<Canvas>();
            var popups = UI<PopupController>("Popups", canvas.transform);
            // Each popup type gets its own id; PopupController looks popups up by type.
            PopupIn<VictoryPopup>(popups, "victory");
            PopupIn<RepeatLevelPopup>(popups, "repeatLevel");
            PopupIn<PausePopup>(popups, "pause");
            PopupIn<QuestionPopup>(popups, "question");
            PopupIn<BoosterPopup>(popups, "booster");
            PopupIn<MessagePopup>(popups, "message");
            hud = UI<KitchenHUD>("HUD", canvas.transform);
            Blank(hud);
            BoosterSlots(hud.boostersBar);
            var levelObject = new GameObject("Level");
            levelObject.SetActive(false);
            builder = levelObject.AddComponent<LevelBuilderBehaviour>();
            Set(builder, "hud", hud);
            Set(builder, "spawnPointPrefab", SpawnPointPrefab());
            canvas.SetActive(true);
            levelObject.SetActive(true);
        }

        /// <summary>The booster bar's three slots at the top of the screen, its icons hidden until a booster flies in.</summary>
        private static void BoosterSlots(BoostersBar bar)
        {
            // Three slots at x 0, 100 and 200, all at y 100.
            for (var i = 0; i < 3; i++) Child(bar.boosterPositions, "Slot" + i, true).localPosition = new Vector3(100 * i, 100, 0);
            foreach (var icon in new[] { bar.neatBooster, bar.jazzBandBooster, bar.masterChefBooster }) icon.gameObject.SetActive(false);
        }

        private static void PopupIn<T>(PopupController controller, string id) where T : Popup
        {
            var popup = UI<T>(id, controller.transform);
            // The id is private, so it is set through reflection before the blanks are filled.
            Set(popup, "id", id);
            Blank(popup);
        }

        /// <summary>The spawn point prefab: order bubble, patience bar, money drop and angry puff.</summary>
        private VisitorSpawnPoint SpawnPointPrefab()
        {
            var point = Prefab<VisitorSpawnPoint>("SpawnPoint");
            // The angry puff's skeleton has the single animation "animation".
            Set(point, "angryBlowAnimation", Spine<SkeletonAnimation>(point.transform, "animation"));
            var bubble = UI<SpriteRenderer>("Bubble", point.transform).gameObject.AddComponent<VisitorOrderRenderer>();
            Blank(bubble);
            // Three order items, each with a received animation on a sprite child.
            bubble.orderItemRenderers = new OrderRenderer[3];
            for (var i = 0; i < bubble.orderItemRenderers.Length; i++)
            {
                bubble.orderItemRenderers[i] = Make<OrderRenderer>("Item" + i, bubble.transform);
                Blank(Make<SpriteRenderer>("Received", bubble.orderItemRenderers[i].transform).gameObject.AddComponent<OrderItemReceivedAnimation>());
            }
            Make<SpriteRenderer>("TimeBar", point.transform).gameObject.AddComponent<Game.Timing.UI.VerticalTimeBar>();
            var money = Make<MoneyAnimation>("Money", point.transform);
            // The money drop's skeleton has "money_drop" and "money_idle", and a child collider
            // catches the tap that collects it.
            Set(money, "_moneySpine", Spine<SkeletonAnimation>(money.transform, "money_drop", "money_idle"));
            Set(money, "_tapCollider2D", Make<BoxCollider2D>("Tap", money.transform));
            Blank(money);
            return point;
        }

        /// <summary>A UI object holding the component.</summary>
        protected static T UI<T>(string name, Transform parent) where T : Component
        {
            // ui is true, so the child gets a RectTransform.
            return Child(parent, name, true).gameObject.AddComponent<T>();
        }

        /// <summary>A visitor prefab: the Visitor with its body and a sprite animator child.</summary>
        protected GameObject VisitorPrefab(string name)
        {
            var visitor = Prefab<Visitor>(name);
            // Prefab fills the Visitor's fields first; the renderer child is then made and filled
            // on its own.
            var animator = Make<SpriteVisitorRendererStateMachine>("Renderer", visitor.transform);
            Blank(animator);
            return visitor.gameObject;
        }

        /// <summary>A prefab: a new object under the inactive holder, its serialized fields filled with blanks.</summary>
        protected T Prefab<T>(string name) where T : Component
        {
            // Made under the inactive holder, so the component does not wake before Blank fills
            // its fields.
            var component = Make<T>(name, prefabs);
            Blank(component);
            return component;
        }

        protected T Asset<T>(string name) where T : ScriptableObject
        {
            var asset = ScriptableObject.CreateInstance<T>();
            // The name matters. StartKitchen keys the kitchen bundle entry by it, and
            // CookOnAGriddle finds "stoves_upgrades" by it.
            asset.name = name;
            return asset;
        }

        protected static Sprite BlankSprite(string name)
        {
            // A 4×4 texture, the whole rect used, with the pivot at the centre.
            var sprite = Sprite.Create(new Texture2D(4, 4), new Rect(0, 0, 4, 4), new Vector2(0.5f, 0.5f));
            sprite.name = name;
            return sprite;
        }

        /// <summary>A Spine component on a child, with a skeleton that has the named one-second animations.</summary>
        protected static T Spine<T>(Transform parent, params string[] animations) where T : SkeletonRenderer
        {
            // Each listed animation lasts one second.
            var data = ScriptableObject.CreateInstance<SkeletonDataAsset>();
            foreach (var animation in animations)
                data.animations.Add(new SkeletonDataAsset.AnimationInfo { name = animation, duration = 1 });
            var go = new GameObject("Skeleton");
            go.transform.SetParent(parent, false);
            return SkeletonRenderer.AddSpineComponent<T>(go, data);
        }

        /// <summary>
        /// Fills the null serialized fields that hold scene objects with blank placeholders on child objects (their
        /// own fields filled too), sprites with blank sprites, and serializable plain fields in place, as the
        /// prefab's own placeholder art would.
        /// </summary>
        protected static void Blank(object target, Transform owner = null, int depth = 0)
        {
            // Depths 0 to 4 are filled, so nested placeholders reach at most five levels.
            if (depth > 4) return;
            // A component's fields hang their children under its own transform. A plain object
            // inherits the caller's owner; given no owner at all, it places its children at the
            // scene root.
            owner = owner ?? (target as Component)?.transform;
            // Walks the type and its bases up to the first type from Unity's own assembly.
            // DeclaredOnly makes each field come up once, on the type that declares it.
            for (var type = target.GetType(); type != null && type.Assembly != typeof(UnityEngine.Object).Assembly; type = type.BaseType)
            {
                foreach (var field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    // Only fields Unity would serialize are touched: public ones, or ones marked
                    // SerializeField.
                    if (!field.IsPublic && !field.IsDefined(typeof(SerializeField), false)) continue;
                    if (field.IsInitOnly || field.IsDefined(typeof(NonSerializedAttribute), false)) continue;
                    var value = field.GetValue(target);
                    var fieldType = field.FieldType;
                    // A live Unity object is kept. A destroyed one compares equal to null and is
                    // replaced.
                    if (value is UnityEngine.Object alive && alive != null) continue;
                    if (fieldType == typeof(Sprite)) field.SetValue(target, BlankSprite(field.Name));
                    else if (fieldType == typeof(GameObject)) field.SetValue(target, Child(owner, field.Name).gameObject);
                    else if (fieldType == typeof(Transform) || fieldType == typeof(RectTransform)) field.SetValue(target, Child(owner, field.Name, fieldType == typeof(RectTransform)));
                    else if (typeof(Component).IsAssignableFrom(fieldType) && !fieldType.IsAbstract && !typeof(SkeletonRenderer).IsAssignableFrom(fieldType))
                    {
                        // For example, a null SpriteRenderer field named "Body" gets a child
                        // "Body" holding a new SpriteRenderer, and then that renderer's own fields
                        // are filled one level deeper.
                        var child = Child(owner, field.Name).gameObject.AddComponent(fieldType);
                        field.SetValue(target, child);
                        Blank(child, null, depth + 1);
                    }
                    else if (fieldType.IsArray && typeof(Component).IsAssignableFrom(fieldType.GetElementType()) && value == null)
                        field.SetValue(target, Array.CreateInstance(fieldType.GetElementType(), 0));
                    else if (fieldType.IsGenericType && fieldType.GetGenericTypeDefinition() == typeof(List<>) && value == null)
                        field.SetValue(target, Activator.CreateInstance(fieldType));
                    else if (fieldType.IsClass && fieldType.IsSerializable && fieldType != typeof(string) && !typeof(IEnumerable).IsAssignableFrom(fieldType)
                        && !typeof(Delegate).IsAssignableFrom(fieldType) && !typeof(UnityEngine.Object).IsAssignableFrom(fieldType))
                    {
                        // A null value with no parameterless constructor is skipped. Otherwise an
                        // existing value is filled in place, with its placeholders under the same
                        // owner.
                        if (value == null && fieldType.GetConstructor(Type.EmptyTypes) == null) continue;
                        value = value ?? Activator.CreateInstance(fieldType);
                        field.SetValue(target, value);
                        Blank(value, owner, depth + 1);
                    }
                }
            }
        }

        private static Transform Child(Transform owner, string name, bool ui = false)
        {
            // The child gets a RectTransform under a RectTransform parent or when ui is asked.
            // Because SetParent does not keep world position, the child sits at local zero.
            var go = owner is RectTransform || ui ? new GameObject(name, typeof(RectTransform)) : new GameObject(name);
            go.transform.SetParent(owner, false);
            return go.transform;
        }
    }
}
