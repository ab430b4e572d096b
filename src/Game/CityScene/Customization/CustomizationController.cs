/*
 * Tracks every StatefulObject announced by the scene's ObjectsLoader and drives customization
 * steps, build timers and their icons for them. On each scene load the old loader subscription is
 * dropped and, only for the Meta scene, a new one is made, so each new object is listed and any
 * saved timer for it is picked up again. ApplyCustomization sends group entries to
 * CustomizationGroups and object entries, optionally after a camera move, to every listed object
 * with the matching name. When a timer elapses, a completion icon leads to DisableBuildingEffect,
 * which ends the building look on each matching object.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Core;
using Core.Data;
using Game;
using Game.CityScene.CityCamera;
using Game.CityScene.Loading;
using Game.Profiles;
using Game.Timing;
using UnityEngine;
using UnityEngine.SceneManagement;
using Debug = UnityEngine.Debug;
using Random = UnityEngine.Random;

namespace Game.CityScene.Customization
{
    public class CustomizationController : Singleton<CustomizationController>
    {
        /// <summary>
        /// Objects are looked up by GameObject name, and several may share a name; all of them are
        /// changed together.
        /// </summary>
        private List<StatefulObject>    _statefulObjects;
        private CityCamera.CityCamera   _cityCamera;
        private ObjectsLoader           _cachedObjsLoader;

        protected override void Awake()
        {
            base.Awake();

            if (_statefulObjects == null)
                _statefulObjects = new List<StatefulObject>(100);

            // The handler stays subscribed for the controller's lifetime and runs on every scene
            // load.
            SceneManager.sceneLoaded += SceneManagerOnSceneLoaded;
        }

        private void SceneManagerOnSceneLoaded(UnityEngine.SceneManagement.Scene arg0, LoadSceneMode loadSceneMode)
        {
            // Unsubscribing first means a loader from an earlier scene no longer adds objects
            // here.
            if (_cachedObjsLoader != null)
            {
                _cachedObjsLoader.StatefulObjectInstantiated -= AddStatefulObject;
                _cachedObjsLoader = null;
            }

            if (arg0.name == SceneLoader.GetSceneName(Scene.Meta))
            {
                _cachedObjsLoader = FindObjectOfType<ObjectsLoader>();
                _cachedObjsLoader.StatefulObjectInstantiated += AddStatefulObject;
            }
        }

        private void AddStatefulObject(StatefulObject obj)
        {
            _statefulObjects.Add(obj);
            // Timers are named after the object with a _Timer suffix; a missing timer is ignored
            // by AddTimerForStatefulObject.
            AddTimerForStatefulObject(obj, InGameTimers.main.GetTimer(obj.name + "_Timer"));
        }
        
        public void AddTimerForStatefulObject(StatefulObject obj, LongRunningTimer timer)
        {
            if (timer == null) 
                return;
            
            // A running timer shows the build icon and completes later through its callback; an
            // elapsed one goes straight to the completion icon.
            if (timer.elapsed == false)
            {
                ObjectsIconsController.main.ShowIcon("BuildingTimerIcon", obj.transform.position);

                timer.Run(null, () => { TimerOnElapsed(obj.name); });
            }
            else
            {
                TimerOnElapsed(obj.name);
            }
        }
        
        private void TimerOnElapsed(string objName)
        {
            // Each object sharing the name gets a completion icon whose handler is
            // DisableBuildingEffect.
            var sObjs = _statefulObjects.FindAll(go => go.gameObject.name.Equals(objName));
            
            for (int i = 0; i < sObjs.Count; i++)
            {
                ObjectsIconsController.main.HideIcon("BuildingTimerIcon");

                ObjectsIconsController.main.ShowIcon("BuildingCompleteIcon", sObjs[i].transform.position, sObjs[i].name,
                    DisableBuildingEffect);
            }
        }

        public void ClearStatefulObjs()
        {
            if (_statefulObjects != null)
                _statefulObjects.Clear();
        }

        public void RegisterCityCamera(CityCamera.CityCamera camera)
        {
            _cityCamera = camera;

            if (CustomizationGroups.main != null)
                CustomizationGroups.main.RegisterCityCamera(camera);
        }

        /// <summary>
        /// A group keeps its state under the id after the first underscore in UniqueID, an object
        /// under the segment-qualified id. Once that saved state reaches States.Length, every state
        /// is applied and the call does nothing.
        /// </summary>
        public void ApplyCustomization(DCustomization customization, bool showInCamera, Action<string> onChanged = null)
        {
            // Example: for UniqueID A_House an object id is House (A), while a group id is House.
            var customId = IsGroup(customization) ? customization.UniqueID.Split('_')[1] : ObjectIdFromCustomization(customization);

            // The saved value is the index of the next state to apply, because StatefulObject
            // saves one past the state it shows.
            if (Profile.main.GetObjectState(customId) >= customization.States.Length)
                return;

            if (IsGroup(customization))
                CustomizationGroups.main.ApplyCustomization(customization, showInCamera, onChanged);
            else
                ApplyCustomizationForObject(customization, showInCamera, onChanged);
        }

        private bool IsGroup(DCustomization customization)
        {
            if (!string.IsNullOrEmpty(customization.SpriteForDefaultState) &&
                customization.SpriteForDefaultState.StartsWith("[Group] "))
            {
                return true;
            }

            for (int i = 0; i < customization.States.Length; i++)
            {
                if (!string.IsNullOrEmpty(customization.States[i].SpriteForState) &&
                    customization.States[i].SpriteForState.StartsWith("[Group] "))
                {
                    return true;
                }
            }

            return false;
        }

        private void ApplyCustomizationForObject(DCustomization customization, bool showInCamera,
            Action<string> onStateChanged = null)
        {
            // The position lookup uses the bare object id from UniqueID, not the segment-qualified
            // one used for names and saved state.
            var customId = customization.UniqueID.Split('_')[1];
            
            var position = _cachedObjsLoader.GetObjectPosition(customId);

            // With a camera, the change waits until the camera has reached the object.
            if (showInCamera && _cityCamera != null)
                _cityCamera.MoveTo(position, () => { ApplyCustomization(customization, onStateChanged); });
            else
                ApplyCustomization(customization, onStateChanged);
        }

        private void ApplyCustomization(DCustomization customization, Action<string> onStateChanged)
        {
            string objectId = ObjectIdFromCustomization(customization);

            // Duplicated objects share the name and so also share one saved state.
            var objWithName = _statefulObjects.FindAll(go => go.gameObject.name.Equals(objectId));

            if (objWithName.Count == 0)
            {
                Debug.LogError("ApplySkin error: not found game objects by objectId = " + objectId);
                return;
            }

            // Read once before the loop, so every matching object applies the same state, and each
            // one writes the same next index back.
            var currentState = Profile.main.GetObjectState(objectId);

            for (int i = 0; i < objWithName.Count; i++)
                objWithName[i].ApplyCustomization(customization, currentState);

            // The caller hears of the change 1.5 seconds later, whatever effect the objects play.
            StartCoroutine(WaitCustomization(customization.UniqueID, 1.5f, onStateChanged));
        }

        private IEnumerator WaitCustomization(string cId, float waitTime, Action<string> onStateChanged = null)
        {
            yield return new WaitForSeconds(waitTime);

            onStateChanged?.Invoke(cId);
        }

        public void DisableBuildingEffect(string goName)
        {
            Debug.Log("DisableBuildingEffect " + goName);
            
            var sObjs = _statefulObjects.FindAll(go => go.gameObject.name.Equals(goName));

            if (_cityCamera != null)
            {
                // The camera targets the object at index RoundToInt(Count / 2), e.g. index 2 of 4,
                // before the building state is removed from all of them.
                _cityCamera.MoveTo(sObjs[Mathf.RoundToInt(sObjs.Count / 2f)].transform.position, () =>
                {
                    for (int i = 0; i < sObjs.Count; i++)
                    {
                        ObjectsIconsController.main.HideIcon("BuildingCompleteIcon");

                        sObjs[i].DisableBuildingState();
                    }
                });
            }
            else
            {
                for (int i = 0; i < sObjs.Count; i++)
                {
                    ObjectsIconsController.main.HideIcon("BuildingCompleteIcon");

                    sObjs[i].DisableBuildingState();
                }
            }
        }

        public bool HasTimeToState(DCustomization customizeData)
        {
            if (customizeData == null)
                return false;

            if (customizeData.States.Length == 0)
                return false;
            
            string objectId = ObjectIdFromCustomization(customizeData);
            
            if (Profile.main.GetObjectState(objectId) >= customizeData.States.Length)
                return false;

            // Example: with three states and a saved value of 1, the answer comes from
            // States[1].TimeToState.
            return customizeData.States[Profile.main.GetObjectState(objectId)].TimeToState > 0;
        }
        
        public string ObjectIdFromCustomization(DCustomization customizeData)
        {
            // Example: UniqueID A_House gives House (A); for A_House (A) the second part already
            // holds (A), so it is kept as is.
            string segmentID = " (" + customizeData.UniqueID.Split('_')[0] + ")";
            string objectId = customizeData.UniqueID.Split('_')[1];
            
            if (objectId.Contains(segmentID) == false)
                objectId += segmentID;
            
            return objectId;
        }
    }
}
