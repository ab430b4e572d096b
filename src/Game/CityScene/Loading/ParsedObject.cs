/*
 * Holds one object entry of the scene layout JSON: transform values, sprite flags, optional
 * isometric and rotation settings, the prefab name and a bounding rect. ObjectsLoader tests the
 * rect against the camera's loading area and stores the live instance in objectOnScene while the
 * object is loaded.
 */
using CookingQueen.Scripts.Game.CityScene.IsometricView;
using Newtonsoft.Json.Linq;
using UnityEngine;

namespace Game.CityScene.Loading
{
    public class ParsedObject
    {
        public Vector3 localPosition { get; private set; }
        /// <summary>
        /// Read from "gposition" and used to report the object's position without an instance.
        /// </summary>
        public Vector3 globalPosition { get; private set;}
        public Vector3 localScale { get; private set; }
        
        /// <summary>
        /// The bounds are tested against the loading area, which is built from camera world
        /// coordinates.
        /// </summary>
        private Rect rect;
        public string prefabName { get; private set; }
        /// <summary>
        /// Null while the object is not instantiated; ObjectsLoader sets and clears it.
        /// </summary>
        public GameObject objectOnScene;
        public int RenderingOrder;
        public bool isIsometricObject { get; private set; }
        public int isometricOffset { get; private set; }
        public bool isRotatingObject { get; private set; }
        public string rotatingObjectRotation { get; private set; }
        public string Tag;

        public Transform parent { get; private set; }
        public bool flipX { get; private set; }
        public bool flipY { get; private set; }

        public ParsedObject(JToken objectInfo)
        {
            var positionInfo = objectInfo.Value<JArray>("position");
            // Each of position, gposition and scale is a three-element array read as x, y, z.
            localPosition = new Vector3(positionInfo[0].Value<float>(), positionInfo[1].Value<float>(), positionInfo[2].Value<float>());
            var globalPosInfo = objectInfo.Value<JArray>("gposition");
            globalPosition = new Vector3(globalPosInfo[0].Value<float>(), globalPosInfo[1].Value<float>(), globalPosInfo[2].Value<float>());
            var scaleInfo = objectInfo.Value<JArray>("scale");
            localScale = new Vector3(scaleInfo[0].Value<float>(), scaleInfo[1].Value<float>(), scaleInfo[2].Value<float>());
            flipX = objectInfo.Value<bool>("flipX");
            flipY = objectInfo.Value<bool>("flipY");
            RenderingOrder = objectInfo.Value<int>("renderingOrder");
            prefabName = objectInfo.Value<string>("prefabName");
            
            isIsometricObject = objectInfo.Value<bool>("isIsometricObject");
            // The offset is read only for isometric objects; otherwise it stays 0.
            if (isIsometricObject)
                isometricOffset = objectInfo.Value<int>("isometricObject_Offset");

            isRotatingObject = objectInfo.Value<bool>("isRotatingObject");
            // For other objects the rotation stays null.
            if (isRotatingObject)
                rotatingObjectRotation = objectInfo.Value<string>("rotatingObject_Rotation");
            Tag = objectInfo.Value<string>("tag");
            SetRect(objectInfo);
        }

        private void SetRect(JToken objectInfo)
        {
            var minX = objectInfo.Value<float>("minX");
            var minY = objectInfo.Value<float>("minY");
            var maxY = objectInfo.Value<float>("maxY");
            var maxX = objectInfo.Value<float>("maxX");
            // Example: minX 1, maxX 4, minY 2 and maxY 3 give Rect(1,2,3,1).
            rect = new Rect(minX, minY, maxX - minX, maxY - minY);
        }

        /// <summary>
        /// Set after construction because the parent transform is resolved separately through
        /// ParentsParser.
        /// </summary>
        public void SetParentObject(Transform parent)
        {
            this.parent = parent;
        }

        public bool IsInsideLoadingArea(LoadingArea loadingArea)
        {
            return loadingArea.Contains(rect);
        }
    }
}
