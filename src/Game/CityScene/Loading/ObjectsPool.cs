/*
 * Hands out GameObjects by prefab name and takes them back for reuse. A request is served from a
 * per-name queue of returned objects if one is waiting. For prefabs with an IsometricTile
 * component it can use one of 1000 bare sprite objects made in Awake and dressed to match;
 * otherwise the prefab is instantiated. Prefabs must be supplied with LoadPrefabs before the first
 * request. After Clear, requests return null and returns are ignored.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CookingQueen.Scripts.Game.CityScene.IsometricView;
using UnityEngine;

namespace Game.CityScene.Loading
{
    public class ObjectsPool : MonoBehaviour
    {
        private List<GameObject> _objects;
        private List<GameObject> _prefabs;

        private Dictionary<String, Queue<GameObject>> unusedObjects = new Dictionary<string, Queue<GameObject>>();

        private void Awake()
        {
            if (_objects == null)
            {
                // Created once up front. Each is handed out at most once, because handed-out
                // objects are removed from this list and never put back.
                _objects = new List<GameObject>(1000);
                for (var i = 0; i < 1000; i++)
                {
                    _objects.Add(new GameObject("Empty_"+i, typeof(SpriteRenderer)));
                }
            }
        }

        public void LoadPrefabs(List<GameObject> prefabs)
        {
            // The list is stored by reference, so Clear also empties the caller's list.
            _prefabs = prefabs;
        }

        public void Clear()
        {
            _prefabs.Clear();
            _prefabs = null;
            // Only queued, currently unused instances are destroyed; instances still on the scene
            // are left alone.
            foreach (var key in unusedObjects.Keys)
            {
                while (unusedObjects[key].Count > 0)
                    Destroy(unusedObjects[key].Dequeue());
            }
            unusedObjects.Clear();
            // A null dictionary is the cleared state that GetObjectByKey and ReturnObject check
            // for.
            unusedObjects = null;
            foreach (var obj in _objects)
            {
                obj.GetComponent<SpriteRenderer>().sprite = null;
            }
        }

        private void FixMaterial(GameObject go)
        {
            if (go.GetComponent<Renderer>() != null)
            {
                go.GetComponent<Renderer>().material.shader = Shader.Find(go.GetComponent<Renderer>().material.shader.name);
            }
            for (var i = 0; i < go.transform.childCount; i++)
            {
                FixMaterial(go.transform.GetChild(i).gameObject);
            }
        }

        public GameObject GetObjectByKey(String key)
        {
            if (unusedObjects == null)
                return null;
            
            if (unusedObjects.ContainsKey(key))
            {
                if (unusedObjects[key].Count > 0)
                    return unusedObjects[key].Dequeue();
                
                return CreateNewObject(key);
            }

            // Creating the queue on the first request means ReturnObject finds a queue for any key
            // that was handed out.
            unusedObjects.Add(key, new Queue<GameObject>(5));
            return CreateNewObject(key);
        }

        private Material tileMaterial;
        private GameObject CreateNewObject(String key)
        {
            var go = _prefabs.Find(p => p.name.Equals(key));
            if (go == null)
            {
                Debug.LogError("Not found prefab by key = " + key);
                return null;
            }
            
            GameObject obj = null;
            // A tile takes a bare object and copies only the sprite, shared material and sorting
            // from the prefab; other components of the prefab are not carried over.
            if (_objects.Count > 0 && go.GetComponent<IsometricTile>() != null)
            {
                obj = _objects.First();
                _objects.Remove(obj);
                var goSr = go.GetComponent<SpriteRenderer>();
                var objSr = obj.GetComponent<SpriteRenderer>();
                objSr.sprite = goSr.sprite;
                // One material is created lazily and shared by all dressed tiles.
                if (tileMaterial == null)
                {
                    tileMaterial = new Material(Shader.Find("Custom/CitySceneObject"));
                }
                objSr.sharedMaterial = tileMaterial;
                
                objSr.sortingLayerName = goSr.sortingLayerName;
                objSr.sortingOrder = goSr.sortingOrder;
            }
            else
            {
                obj = Instantiate(go);
            }
            
            // Instantiate appends "(Clone)" to the name; removing it keeps the name equal to the
            // prefab key.
            obj.name = obj.name.Replace("(Clone)", String.Empty);
            // IsometricTile is stripped from instantiated copies; Unity destroys the component at
            // the end of the frame.
            if (obj.GetComponent<IsometricTile>() != null)
                Destroy(obj.GetComponent<IsometricTile>());
                
            return obj;
        }

        public void ReturnObject(String key, GameObject obj)
        {
            if (unusedObjects == null)
                return;
            
            // The key must have been requested through GetObjectByKey first, or the indexer
            // throws.
            unusedObjects[key].Enqueue(obj);
            // The object is reparented under the pool and stays inactive until it is handed out
            // again.
            obj.transform.parent = transform;
            obj.SetActive(false);
        }
    }
}
