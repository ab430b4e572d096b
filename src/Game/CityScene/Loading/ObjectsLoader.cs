/*
 * Streams the city scene in around the camera. Init downloads the "cityscene" asset bundle and
 * gives its effects asset to CitySceneEffectsController and its prefabs to ObjectsPool. It then
 * downloads the scene's JSON layout, whose entries are kept in parsedObjects. Once the camera
 * reports ready, a first pass spreads instantiation over frames. After that, LateUpdate reruns a
 * pass whenever the camera moves or zooms past a threshold, taking pooled instances for objects
 * that enter the loading area and returning those that leave it. Each ParsedObject's objectOnScene
 * field records whether it is currently instantiated.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Core;
using Core.AssetsManager;
using Core.Utils;
using Game.CityScene.CityCamera;
using Game.CityScene.Customization;
using Newtonsoft.Json.Linq;
using CookingQueen.Scripts.Game.CityScene.IsometricView;
using UnityEngine;
using UnityEngine.SceneManagement;
using Object = UnityEngine.Object;

namespace Game.CityScene.Loading
{
    public class ObjectsLoader : MonoBehaviour, ISceneBuilder
    {
        /// <summary>
        /// Raised from AddNewObject for each new instance that has a StatefulObject component,
        /// after its positions are set.
        /// </summary>
        public event Action<StatefulObject> StatefulObjectInstantiated;
        /// <summary>
        /// Raised after each immediate pass and once at the end of the first, frame-spread pass.
        /// </summary>
        public event Action AllObjectsInstantiated;
        
        public bool IsFinishBuildScene { get; private set; }

        [SerializeField] private ObjectsPool objectsPool;
        [SerializeField] private CityCamera.CityCamera _cityCamera;

        private Vector3 oldCameraPosition;
        private float oldCameraSize;
        /// <summary>
        /// World units the camera must move along x or y before LateUpdate rebuilds the loading
        /// area.
        /// </summary>
        [SerializeField] private float updateMoveStep = 0.02f;
        [SerializeField] private float updateZoomStep = 0.02f;
        /// <summary>
        /// Scale applied to the unit movement direction; with 0.5 the loading area reaches half a
        /// world unit past the screen edge the camera moves toward.
        /// </summary>
        [SerializeField] private float loadingBoards = 0.5f;

        private Vector2 movingVector;
        private List<ParsedObject> parsedObjects;

        [SerializeField] private bool _showAlways;
        public bool ForceLoading;

        private void Start()
        {
            oldCameraPosition = _cityCamera.transform.position;
            oldCameraSize = _cityCamera.MainGameCamera.orthographicSize;

            // graphicsMemorySize is in megabytes, so devices with at least 1 GB of video memory
            // turn this on; this overrides the inspector value.
            _showAlways = SystemInfo.graphicsMemorySize >= 1024;
        }

        public void Init()
        {
            CustomizationController.main.ClearStatefulObjs();
            // The handler filters by tag because other downloads raise the same event.
            AssetBundleDownloader.main.AssetsDownloaded += OnAssetsDownloaded;

            AssetBundleDownloader.main.QueueBundleDownload<Object>(AssetBundlesConfig.GetAssetBundleUrl("cityscene"),
                false, "cityscene");
        }

        public void UnLoad()
        {
            objectsPool.Clear();
        }
        
        private void OnAssetsDownloaded(Object[] prefabs, object dTag)
        {
            var tag = dTag as string;
            if (tag == null || !tag.Equals("cityscene"))
                return;

            // Unsubscribed only after the tag matches, so unrelated bundles do not end the wait.
            AssetBundleDownloader.main.AssetsDownloaded -= OnAssetsDownloaded;

            var objects = new List<GameObject>();
            foreach (var obj in prefabs)
            {
                // Effect assets go to the effects controller, and only GameObjects reach the pool;
                // other asset types are dropped.
                if (obj is CitySceneEffects)
                {
                    CitySceneEffectsController.main.SetEffects(obj as CitySceneEffects);
                }
                else if (obj is GameObject)
                {
                    objects.Add(obj as GameObject);
                }
            }
                
            // Prefabs must be in the pool before the layout is loaded, because objects are
            // instantiated from it by prefab name.
            objectsPool.LoadPrefabs(objects);
            var sceneName = SceneManager.GetActiveScene().name;
            AssetBundleDownloader.main.TextAssetDownloaded += OnConfigDownloaded;
            AssetBundleDownloader.main.QueueBundleDownload<TextAsset>(
                AssetBundlesConfig.GetConfigFileUrl("cityscene/" + sceneName + ".json"), 
                false, "jsonCitySceneConfig");
        }

        private void OnConfigDownloaded(string txt, object dTag)
        {
            var tag = dTag as string;
            if (tag == null || !tag.Equals("jsonCitySceneConfig"))
                return;
            
            AssetBundleDownloader.main.TextAssetDownloaded -= OnConfigDownloaded;

            // Parsing happens right away, but instantiation waits for the camera because the
            // loading area is computed from its view.
            StartCoroutine(WaitCityCamera(txt));
        }

        private void LateUpdate()
        {
            // Before the layout is parsed, UpdateObjects returns at once, so camera moves during
            // loading only refresh the stored position and size.
            if (Mathf.Abs(_cityCamera.transform.position.x - oldCameraPosition.x) > updateMoveStep ||
                Mathf.Abs(_cityCamera.transform.position.y - oldCameraPosition.y) > updateMoveStep ||
                Mathf.Abs(_cityCamera.MainGameCamera.orthographicSize - oldCameraSize) > updateZoomStep)
            {
                // The Vector3 is narrowed to Vector2, dropping z. A pure zoom leaves the position
                // unchanged, so normalized gives zero and the loading area is just the screen
                // rect.
                movingVector = (_cityCamera.transform.position - oldCameraPosition).normalized;
                UpdateObjects(false);
                // The baseline is updated only after a pass, so small steps add up until one
                // exceeds the threshold.
                oldCameraPosition = _cityCamera.transform.position;
                oldCameraSize = _cityCamera.MainGameCamera.orthographicSize;
            }
        }

        private IEnumerator WaitCityCamera(string jsonTxt)
        {
            ParseSceneFile(jsonTxt);
            yield return new WaitUntil(() => _cityCamera.CameraIsReady);
            UpdateObjects(true);
        }

        private void ParseSceneFile(string jsonTxt)
        {
            var jsonObject = JObject.Parse(jsonTxt);
            var parentsParser = new ParentsParser(jsonObject.Value<JArray>("parents"));
            var objects = jsonObject.Value<JArray>("objects");
            parsedObjects = new List<ParsedObject>(objects.Count);
            foreach (var obj in objects)
            {
                var parsedObject = new ParsedObject(obj);
                var parentName = obj.Value<string>("parent");
                parsedObject.SetParentObject(parentsParser.GetParentWithName(parentName));
                parsedObjects.Add(parsedObject);
            }
        }

        private void UpdateObjects(bool smoothLoading)
        {
            if (parsedObjects == null)
                return;
            var loadingArea = GetLoadingArea();
            // Smooth passes never set ShowAll; immediate passes set it only on devices where
            // _showAlways is on.
            loadingArea.ShowAll = _showAlways && !smoothLoading;

            var objs = parsedObjects.FindAll(obj => obj.IsInsideLoadingArea(loadingArea));
            // The smooth path visits only objects already inside the area, while the immediate
            // path walks every parsed object so that instances which left the area go back to the
            // pool.
            if (smoothLoading)
            {
                StartCoroutine(UpdateObjectsCoroutine(loadingArea, objs.ToArray()));
            }
            else
            {
                foreach (var parsedObject in parsedObjects)
                {
                    if (parsedObject.objectOnScene != null)
                        UpdateExistedObject(parsedObject, loadingArea);
                    else if (parsedObject.IsInsideLoadingArea(loadingArea))
                        AddNewObject(parsedObject);
                }

                if (AllObjectsInstantiated != null)
                    AllObjectsInstantiated();
            }
        }

        private bool _allObjInstantiated;

        private IEnumerator UpdateObjectsCoroutine(LoadingArea loadingArea, ParsedObject[] objs)
        {
            // With nothing to load there is no UpdateProgress call, so the flag is set here
            // instead.
            _allObjInstantiated = objs.Length == 0;
            var k = 0;
            for (int i = 0; i < objs.Length; i++)
            {
                if (objs[i].objectOnScene != null)
                    UpdateExistedObject(objs[i], loadingArea);
                else
                {
                    AddNewObject(objs[i]);
                    k++;
                    // After every 201 new instances the coroutine waits for the end of the frame,
                    // so a single frame never instantiates the whole scene; reused instances do
                    // not count toward this.
                    if (k > 200)
                    {
                        k = 0;
                        yield return new WaitForEndOfFrame();
                    }
                }

                UpdateProgress(i, objs.Length);
            }

            while (!_allObjInstantiated)
                yield return null;
            IsFinishBuildScene = true;
            
            // With _showAlways on, a second immediate pass runs with ShowAll set and raises
            // AllObjectsInstantiated itself, so the event is raised once either way.
            if (_showAlways)
                UpdateObjects(false);
            else if (AllObjectsInstantiated != null)
                AllObjectsInstantiated();
        }

        private LoadingArea GetLoadingArea()
        {
            // Screen pixel (0,0) is the view's lower-left corner and (pixelWidth, pixelHeight) its
            // upper-right; both become world points whose z is dropped when passed as Vector2.
            var leftDownCorner = _cityCamera.MainGameCamera.ScreenToWorldPoint(Vector3.zero);
            var rightUpCornerVector = new Vector3(_cityCamera.MainGameCamera.pixelWidth,
                _cityCamera.MainGameCamera.pixelHeight);
            var rightUpCorner = _cityCamera.MainGameCamera.ScreenToWorldPoint(rightUpCornerVector);
            var loadingAreaCounter = new LoadingAreaCounter(leftDownCorner, rightUpCorner,
                movingVector * loadingBoards);
            return new LoadingArea(loadingAreaCounter.CountMainRect(), loadingAreaCounter.CountDownTriangle(),
                    loadingAreaCounter.CountUpTriangle());
        }

        private void UpdateExistedObject(ParsedObject parsedObject, LoadingArea loadingArea)
        {
            // Objects still inside keep their instance. Only objects that left the area are pooled
            // and have their record cleared, so a later pass can add them again.
            if (!parsedObject.IsInsideLoadingArea(loadingArea))
            {
                objectsPool.ReturnObject(parsedObject.prefabName, parsedObject.objectOnScene);
                parsedObject.objectOnScene = null;
            }
        }

        private void AddNewObject(ParsedObject parsedObject)
        {
            var go = objectsPool.GetObjectByKey(parsedObject.prefabName);
            // No instance means the pool was cleared or the prefab is missing; objectOnScene stays
            // null, so a later pass tries again.
            if (go == null)
            {
                return;
            }
            // An empty tag in the layout keeps the prefab's own tag, which is checked again at the
            // end of this method.
            if (!string.IsNullOrEmpty(parsedObject.Tag))
                go.tag = parsedObject.Tag;
            
            // Parenting first makes the local position and scale relative to the parent taken from
            // the layout.
            go.transform.parent = parsedObject.parent;
            go.transform.localPosition = parsedObject.localPosition;
            go.transform.localScale = parsedObject.localScale;
            if (parsedObject.isIsometricObject)
                go.GetComponent<IsometricObject>().SetOffset(parsedObject.isometricOffset);
            var sr = go.GetComponent<SpriteRenderer>();
            if (sr != null)
            {
                sr.flipX = parsedObject.flipX;
                sr.flipY = parsedObject.flipY;
                sr.sortingOrder = parsedObject.RenderingOrder;
            }
            
            if (parsedObject.isRotatingObject)
                go.GetComponent<RotatingObject>().SetRotation(parsedObject.rotatingObjectRotation);
            
            parsedObject.objectOnScene = go;
            
            var statefulObject = go.GetComponent<StatefulObject>();
            if (statefulObject != null)
            {
                // Pooled instances keep their names, so the Contains check stops the restaurant
                // suffix from being appended twice on reuse.
                foreach (var restName in GameState.main.RestaurantNames)
                {
                    var path = parsedObject.objectOnScene.GetFullObjectPath();
                    if (path.Contains(restName) && !parsedObject.objectOnScene.name.Contains(restName))
                        parsedObject.objectOnScene.name += " ("+restName+")";
                }
                statefulObject.SetPositions();
                if (StatefulObjectInstantiated != null)
                    StatefulObjectInstantiated(statefulObject);
            }
            // Customization groups are handed to CustomizationGroups instead of being activated
            // here. Every other instance is activated, since pooled instances come back inactive.
            if (go.tag.Equals("CustomizationGroup"))
                CustomizationGroups.main.AddGroup(go);
            else
                go.SetActive(true);
        }

        private void UpdateProgress(int i, int count)
        {
            // i is a zero-based index; with count 3, the call for i = 2 marks completion.
            i++;
            if (i >= count)
                _allObjInstantiated = true;
        }

        public Vector3 GetObjectPosition(string objId)
        {
            // The first object with this prefab name wins. Its position comes from the layout
            // file, so it is available whether or not the object is instantiated.
            var obj = parsedObjects.Find(o => o.prefabName.Equals(objId));
            if (obj == null)
            {
                Debug.LogError("Not found object on scene by id " + objId);
                return Vector3.zero;
            }
            return obj.globalPosition;
        }
    }
}
