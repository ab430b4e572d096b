using System.Collections.Generic;
using System.IO;
using CookingQueen.Scripts.Game.CityScene.IsometricView;
using Core.Analytics.Metrica;
using Core.AssetsManager;
using Core.UI;
using TMPro;
using UI.Startup;
using Game;
using Game.CityScene;
using Game.CityScene.CityCamera;
using Game.CityScene.Loading;
using Game.Tutorial;
using Game.Tutorial.Settings;
using NUnit.Framework;
using Spine.Unity;
using UI;
using UI.UIEffects;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Tests
{
    /// <summary>
    /// The city scene (CityMetaScene) as it holds the camera, its bounds, the kitchen's point of interest and the
    /// objects loader with its pool; the GameState prefab and the config data the start leaves; the city layout
    /// and the "cityscene" bundle where the downloader finds them after a finished download.
    /// </summary>
    public abstract class CityTest : GameTest
    {
        protected const string Scene = "CityMetaScene";
        protected Transform prefabs;
        protected CityCamera cityCamera;
        protected Camera view;
        protected ObjectsLoader loader;
        protected PopupController popups;
        /// <summary>
        /// Filled in SetUp and packed into the "cityscene" bundle by BuildScene, so additions must
        /// come before StartCity.
        /// </summary>
        protected readonly List<Object> cityPrefabs = new List<Object>();
        protected readonly List<string> errors = new List<string>();

        /// <summary>The layout: a tree beside the kitchen, a house up the hill, both under the "Pancakes" parent.</summary>
        protected string layout;

        /// <summary>
        /// Each object's min/max cell bounds enclose its position; for example, the tree at (3.5,
        /// 2.5) lies in 3..4 by 2..3. Objects are placed under names like "House (Pancakes)".
        /// </summary>
        private const string Layout = @"{
  ""parents"": [ { ""name"": ""City"", ""position"": [0, 0, 0] },
                 { ""name"": ""Pancakes"", ""position"": [0, 0, 0], ""parent"": ""City"" } ],
  ""objects"": [
    { ""prefabName"": ""Tree"", ""parent"": ""Pancakes"", ""position"": [3.5, 2.5, 0], ""gposition"": [3.5, 2.5, 0],
      ""scale"": [1, 1, 1], ""flipX"": true, ""flipY"": false, ""renderingOrder"": 7, ""isIsometricObject"": false,
      ""isRotatingObject"": false, ""tag"": """", ""minX"": 3, ""minY"": 2, ""maxX"": 4, ""maxY"": 3 },
    { ""prefabName"": ""House"", ""parent"": ""Pancakes"", ""position"": [15, 11, 0], ""gposition"": [15, 11, 0],
      ""scale"": [2, 2, 1], ""flipX"": false, ""flipY"": false, ""renderingOrder"": 3, ""isIsometricObject"": false,
      ""isRotatingObject"": false, ""tag"": """", ""minX"": 14, ""minY"": 10, ""maxX"": 16, ""maxY"": 12 } ] }";

        [SetUp]
        public void CityStart()
        {
            // Reset each test, so a test that changes the layout leaves the next one the default.
            layout = Layout;
            cityPrefabs.Clear();
            errors.Clear();
            // Paired with the removal in CityEnd, so handlers don't pile up from test to test.
            Application.logMessageReceived += OnLog;
            // Bundles from earlier tests would otherwise still answer for "cityscene" and "icons".
            AssetBundle.UnloadAllAssetBundles(true);
            // Clears SceneLoader's statics, so a builder or loading screen from a destroyed scene
            // isn't reused.
            SetStatic(typeof(SceneLoader), "SceneBuilder", null);
            SetStatic(typeof(SceneLoader), "loaderScreen", null);
            Input.touchSupported = true;
            Input.SetTouches();
            Input.SetMouse(Vector3.zero, false);
            Input.SetAxis("Mouse ScrollWheel", 0);
            // GameStarter.Awake points the downloads at the server; nothing listens there in a test.
            AssetBundlesConfig.SetResourcesUrl("http://127.0.0.1:9", "Release", "latest", Application.platform);

            // Templates must not wake, and must survive LoadScene, or the bundle would hand out
            // destroyed objects.
            var holder = new GameObject("Prefabs");
            holder.SetActive(false);
            Object.DontDestroyOnLoad(holder);
            prefabs = holder.transform;
            // The blocks settings are set before the controller wakes, and it is kept across the
            // city load.
            var tutorial = new GameObject("TutorialController");
            tutorial.SetActive(false);
            Set(tutorial.AddComponent<TutorialController>(), "blocksSettings", ScriptableObject.CreateInstance<TutorialBlocksSettings>());
            Object.DontDestroyOnLoad(tutorial);
            tutorial.SetActive(true);
            var gameState = Make<GameState>("GameState", prefabs);
            gameState.RestaurantNames = new[] { "Pancakes", "Bakery" };
            // An empty list, not null, for code that walks the unlock data.
            gameState.unlockData = new List<Game.Kitchen.KitchenUIData>();
            // Registered under the name the start loads the GameState prefab by.
            Resources.Register("GameState", gameState.gameObject);
            LoadConfigData();

            cityPrefabs.Add(SpritePrefab("Tree"));
            cityPrefabs.Add(SpritePrefab("House"));
            // BuildScene runs each time the scene is loaded.
            SceneManager.RegisterScene(Scene, BuildScene);
        }

        [TearDown]
        public void CityEnd()
        {
            Application.logMessageReceived -= OnLog;
            Input.SetTouches();
            Input.SetMouse(Vector3.zero, false);
            Input.SetAxis("Mouse ScrollWheel", 0);
        }

        private void OnLog(string message, string stack, LogType type)
        {
            // The downloads point at a port where nothing listens, so errors about POST requests
            // or the host are expected and not counted.
            if ((type == LogType.Error || type == LogType.Exception) && !message.Contains("POST") && !message.Contains("host"))
                errors.Add(message);
        }

        protected GameObject SpritePrefab(string name)
        {
            return Make<SpriteRenderer>(name, prefabs).gameObject;
        }

        /// <summary>What CityMetaScene holds, and the content a finished download leaves.</summary>
        protected virtual void BuildScene()
        {
            // The camera stays inactive until CityCamera and its fields are set, and it wakes at
            // the activation below.
            var cameraObject = new GameObject("Main Camera");
            cameraObject.SetActive(false);
            cameraObject.tag = "MainCamera";
            view = cameraObject.AddComponent<Camera>();
            view.orthographicSize = 5;
            // At z -10 the camera sees the sprites at z 0. Tests expect the camera at an object's
            // position plus (0, 0, -10).
            cameraObject.transform.position = new Vector3(0, 0, -10);
            var bounds = Make<BoxCollider2D>("CameraBounds", cameraObject.transform);
            // 40 x 40 is wide enough to take in the house at (15, 11).
            bounds.size = new Vector2(40, 40);
            var poi = Make<PointOfInterest>("Pancakes POI");
            Set(poi, "_id", "Pancakes");
            // Placed near the tree at (3.5, 2.5) in the kitchen's area.
            poi.transform.position = new Vector3(4, 3, 0);

            cityCamera = cameraObject.AddComponent<CityCamera>();
            var mover = new CameraMover();
            Set(mover, "_backslash", new Vector2(2, 2));
            Set(mover, "_inercia", 0.01f);
            var zoomer = new CameraZoomer { _cityCamera = view };
            // The same bounds for both screen sizes keep the zoom independent of the test screen.
            Set(zoomer, "zoomBoundsForSmallScreen", new Vector2(3, 8));
            Set(zoomer, "zoomBoundsForLargeScreen", new Vector2(3, 8));
            Set(cityCamera, "_cameraBounds", bounds);
            Set(cityCamera, "_cityCamera", view);
            Set(cityCamera, "zoomSpeedTouch", 0.01f);
            Set(cityCamera, "zoomSpeedMouse", 10f);
            Set(cityCamera, "zoomUpdateStep", 0.001f);
            Set(cityCamera, "_pointOfInterests", new List<PointOfInterest> { poi });
            Set(cityCamera, "_cameraMover", mover);
            Set(cityCamera, "_cameraZoomer", zoomer);

            var loaderObject = new GameObject("ObjectsLoader");
            // Inactive until the pool and camera are set, so it wakes with them.
            loaderObject.SetActive(false);
            loader = loaderObject.AddComponent<ObjectsLoader>();
            Set(loader, "objectsPool", Make<ObjectsPool>("ObjectsPool"));
            Set(loader, "_cityCamera", cityCamera);

            var canvas = new GameObject("Canvas", typeof(RectTransform));
            // The controller wakes with both popups already under the canvas.
            canvas.SetActive(false);
            popups = canvas.AddComponent<PopupController>();
            Set(Make<MessagePopup>("message", canvas.transform), "id", "message");
            var error = Make<LoadingErrorPopup>("loadingError", canvas.transform);
            Set(error, "id", "loadingError");
            Set(error, "animatorType", PopupAnimationType.Simple);
            Set(error, "message", Make<TextMeshProUGUI>("Message", error.transform));
            Set(error, "buttonLabel", Make<TextMeshProUGUI>("Label", error.transform));
            canvas.SetActive(true);
            // The HUD is the screen under the popups.
            UIAnalyticsController.main.AddScreen(new GameObject("CityHUD").transform);
            cameraObject.SetActive(true);
            loaderObject.SetActive(true);

            // The bundle goes straight into the downloader's table of finished downloads, so no
            // request is made for it.
            var downloads = (Dictionary<string, AssetBundle>)Get(AssetBundleDownloader.main, "_loadedAssetBundles");
            var bundle = new AssetBundle("cityscene");
            foreach (var prefab in cityPrefabs) bundle.AddAsset(prefab.name, prefab);
            downloads[bundle.name] = bundle;
            // The download cache path where the start reads the city layout, CityMetaScene.json.
            var cache = Path.Combine(dataPath, "Assets");
            Directory.CreateDirectory(cache);
            File.WriteAllText(Path.Combine(cache, Scene + ".json"), layout);
        }

        /// <summary>Loads the city and builds it as SceneLoader does once the scene is in.</summary>
        protected void StartCity()
        {
            SceneManager.LoadScene(Scene);
            // One frame lets the scene's objects wake before the builder is handed over.
            Step();
            SceneLoader.SceneBuilder = loader;
            loader.Init();
            // Fails after 200 frames if the build never finishes.
            StepUntil(() => loader.IsFinishBuildScene, 200);
        }

        protected static void AreNear(Vector3 expected, Vector3 actual, string message = null)
        {
            // Allows 0.001 of float error in positions.
            Assert.Less(Vector3.Distance(expected, actual), 1e-3f, message + " expected " + expected + " but was " + actual);
        }

        protected static Transform Placed(string name)
        {
            var found = GameObject.Find(name);
            // An object that exists but is inactive counts as not placed.
            return found != null && found.activeInHierarchy ? found.transform : null;
        }

        /// <summary>A blank sprite of that name.</summary>
        protected static Sprite Look(string name, int pixels = 50)
        {
            // A centred pivot puts the sprite's middle on the object's position.
            var sprite = Sprite.Create(new Texture2D(pixels, pixels), new Rect(0, 0, pixels, pixels), new Vector2(0.5f, 0.5f));
            sprite.name = name;
            return sprite;
        }

        /// <summary>The bundle's customization effects: no particles, and scaffolding for a 1 x 1 building.</summary>
        protected void AddBuildingEffects()
        {
            var scaffolding = new GameObject("Scaffolding_1x1");
            scaffolding.transform.SetParent(prefabs, false);
            Make<SpriteRenderer>("Pole", scaffolding.transform).sprite = Look("pole_Forward");
            var effects = ScriptableObject.CreateInstance<CitySceneEffects>();
            foreach (var field in new[] { "_defaultParticles", "_falldownParticles", "_buildingParticles" })
                Set(effects, field, new ParticleSystem[0]);
            Set(effects, "_scaffoldings", new List<GameObject> { scaffolding });
            // Added to cityPrefabs, so it goes into the bundle only if this runs before
            // BuildScene.
            cityPrefabs.Add(effects);
        }

        /// <summary>The scene's fly effects, with no curves.</summary>
        protected static void AddFlyEffects()
        {
            var fly = new GameObject("Effects", typeof(RectTransform));
            fly.SetActive(false);
            var fabric = fly.AddComponent<FlyingTweenFabric>();
            Set(fabric, "starAnimation", Make<SkeletonGraphic>("Star", fly.transform));
            foreach (var field in new[] { "curvasToPlayBtn", "curvasToCenterScreen", "curvasToQuestBookBtn", "curveToOffScreen", "curveToCompleteBtn" })
                Set(fabric, field, new BezierCurve[0]);
            // Empty arrays rather than null for code that loops over them.
            Set(fabric, "_OffScreenBtns", new RectTransform[0]);
            fly.SetActive(true);
        }
    }
}
