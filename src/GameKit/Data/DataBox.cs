/*
 * Defines data boxes, which index IDataObject items by UniqueID for lookup by key and for
 * enumeration. JsonBox<T> fills its dictionary from an assigned JSON TextAsset, and
 * MultiplyDataBox<T> fills it from a list serialized on the ScriptableObject. Both fill it only
 * when Reload is called; until then, lookups and enumeration see the empty dictionary created with
 * the object. JsonDataProvider<T> and SingleJsonProvider<T> instead receive a JSON string through
 * LoadConfigData. SingleDataBox<T> is a ScriptableObject that serves itself as its only item.
 * ScriptableDataObject takes its UniqueID from the asset name.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using UnityEngine;

namespace GameKit.Data
{
    /// <summary>
    /// general datbox class
    /// </summary>
    [Serializable]
    public abstract class DataBox : ScriptableObject, IDataBox
    {
        /// <summary>
        /// Orders objects by UniqueID with string.Compare, which compares using the current
        /// culture. A null UniqueID sorts before any non-null one.
        /// </summary>
        public static int DataobjComparer(IDataObject o1, IDataObject o2)
        {
            return string.Compare(o1.UniqueID, o2.UniqueID);
        }

        /// <summary>
        /// The base default reports zero items. The generic boxes below override it with their own
        /// counts.
        /// </summary>
        public virtual int Count { get { return 0; } }
        public abstract Type ObjectType { get; }
        public abstract void Reload();
        public abstract IList ListItems { get; }
    }

    /// <summary>
    /// Data box that using one Source file and provide all objects from it
    /// </summary>
    public abstract class JsonBox : DataBox
    {
        /// <summary>
        /// Must hold a JSON array of objects, because both Reload and ListItems in JsonBox&lt;T&gt;
        /// parse its text as an array.
        /// </summary>
        [SerializeField]
        protected TextAsset jsonFile;
    }

    /// <summary>
    /// Non Abstract Jsonbox class.
    /// Use it for single generic data boxes 
    /// </summary>
    /// <typeparam name="T"></typeparam>
    [Serializable]
    public class JsonBox<T> : JsonBox, IDataBox<T> where T : class, IDataObject
    {
        protected Dictionary<string, T> tempList = new Dictionary<string, T>();

        public sealed override void Reload()
        {
            // ToDictionary throws ArgumentException on a duplicate UniqueID and
            // ArgumentNullException on a null one. In either case the assignment is skipped and
            // tempList keeps its previous contents.
            tempList = JsonConvert.DeserializeObject<T[]>(jsonFile.text).
                                        ToDictionary(o => o.UniqueID, o => o);
        }

        public override Type ObjectType { get { return typeof(T); } }

        /// <summary>
        /// Counts the dictionary, so it stays zero until Reload succeeds.
        /// </summary>
        public override int Count { get { return tempList == null ? 0 : tempList.Count; } }

        public T this[string key]
        {
            get
            {
                T result = null;
                // A missing key leaves result null, so unknown keys return null instead of
                // throwing. A null key still throws.
                tempList.TryGetValue(key, out result);
                return result;
            }
        }

        public IEnumerator<T> GetEnumerator()
        {
            // The value collection's enumerator implements IEnumerator<T>, so this cast boxes it.
            // Items come in dictionary order, not sorted by DataobjComparer.
            return (IEnumerator<T>)(tempList.Values.GetEnumerator());
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        public override IList ListItems
        {
            // Parses the asset again on every read and returns a fresh list, independent of
            // tempList and of Reload.
            get { return JsonConvert.DeserializeObject<List<T>>(jsonFile.text); }
        }
    }

    /// <summary>
    /// Single json data provider. 
    /// It loads its data from a json string 
    /// </summary>
    /// <typeparam name="T"></typeparam>
    public class JsonDataProvider<T> : ILoadedConfigsProvider, IDataBox<T> where T : IDataObject
    {
        protected Dictionary<string, T> tempList = new Dictionary<string, T>();

        /// <summary>
        /// Empty because the data arrive only through LoadConfigData, so there is nothing to
        /// reload.
        /// </summary>
        public void Reload()
        {
        }

        public Type ObjectType { get { return typeof(T); } }

        public int Count
        {
            get
            {
                return tempList == null ? 0 : tempList.Count;
            }
        }

        public virtual T this[string key]
        {
            get
            {
                T result = default(T);
                tempList.TryGetValue(key, out result);
                return result;
            }
        }

        public void LoadConfigData(string jsonString)
        {
            var unserializedArray = JsonConvert.DeserializeObject<T[]>(jsonString);
            try
            {
                // Items that are null or have an empty UniqueID are dropped before indexing.
                tempList = unserializedArray
                    .Where (o => o != null && !string.IsNullOrEmpty(o.UniqueID))
                    .ToDictionary (o => o.UniqueID, o => o);
            }
            catch(ArgumentException)
            {
                // On a duplicate, tempList is not replaced and keeps what it held before. Only the
                // first item, in array order, whose UniqueID occurs more than once is logged. For
                // IDs a, b, b, a it reports a.
                List<T> tlist = unserializedArray.Where (o => o != null && !string.IsNullOrEmpty(o.UniqueID)).ToList();
                T dublicateo = tlist.First(s => tlist.FindAll(t2 => t2.UniqueID.Equals(s.UniqueID)).Count > 1);
                Debug.LogError("UniqueID dublicate: " + dublicateo.UniqueID + " for " + ObjectType.Name);
            }
        }

        public IEnumerator<T> GetEnumerator()
        {
            return (IEnumerator<T>)(tempList.Values.GetEnumerator());
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }

    /// <summary>
    /// Databox contains multiple objects
    /// </summary>
    /// <typeparam name="T"></typeparam>
    [Serializable]
    public class MultiplyDataBox<T> : DataBox, IDataBox<T> where T : class, IDataObject
    {
        protected Dictionary<string, T> tempList = new Dictionary<string, T>();

        [SerializeField]
        protected List<T> _collection = new List<T>();

        public sealed override void Reload()
        {
            // Throws on a duplicate or null UniqueID, just like JsonBox<T>.Reload. Items added to
            // or removed from _collection afterwards are not seen by the indexer or the enumerator
            // until Reload runs again.
            tempList = _collection.ToDictionary(o => o.UniqueID, o => o);
        }

        public override Type ObjectType { get { return typeof(T); } }

        /// <summary>
        /// Counts the serialized list, not the dictionary. Before Reload it reports the list size
        /// while the enumerator yields nothing.
        /// </summary>
        public override int Count { get { return _collection.Count; } }

        public T this[string key]
        {
            get
            {
                T result = null;
                tempList.TryGetValue(key, out result);
                return result;
            }
        }

        public IEnumerator<T> GetEnumerator()
        {
            return (IEnumerator<T>)(tempList.Values.GetEnumerator());
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        public override IList ListItems
        {
            // Returns the serialized list itself, so changes made through this IList change the
            // box's own data.
            get { return _collection; }
        }
    }

    /// <summary>
    /// Base generic SingleScriptableObject databox
    /// </summary>
    /// <typeparam name="T"></typeparam>
    public class SingleDataBox<T> : DataBox, IDataObject, IDataBox<T> where T : SingleDataBox<T>
    {
        /// <summary>
        /// There is always exactly one item: the box itself cast to T. The enumerator yields it,
        /// and the indexer returns it for every key.
        /// </summary>
        public sealed override int Count { get { return 1; } }

        public override Type ObjectType { get { return typeof(T); } }

        public IEnumerator<T> GetEnumerator()
        {
            yield return this as T;
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        /// <summary>
        /// Wasting any argument that passed to indexer
        /// </summary>
        /// <param name="key"></param>
        /// <returns></returns>
        public T this[string key]
        {
            get
            {
                return this as T;
            }
        }

        public override void Reload()
        {
        }

        public override IList ListItems
        {
            // Returns null, so callers of ListItems must handle a box that has no list.
            get { return null; }
        }

        /// <summary>
        /// The key is the asset name, so renaming the asset changes the key it is found under.
        /// </summary>
        public string UniqueID { get { return name; } }
    }

    /// <summary>
    /// Single json provider
    /// </summary>
    /// <typeparam name="T"></typeparam>
    public class SingleJsonProvider<T> : ILoadedConfigsProvider, IDataBox<T> where T : class, IDataObject
    {
        /// <summary>
        /// Null until LoadConfigData runs. Until then the enumerator yields one null item and the
        /// indexer returns null.
        /// </summary>
        T data;
        
        #region IDataBox

        public Type ObjectType { get { return typeof(T); } }
        public int Count { get { return 1; } }

        public void Reload()
        {
            
        }

        #endregion

        #region ILoadedConfigProvider

        public void LoadConfigData(string jsonString)
        {
            // Expects a single JSON object, not an array. Each call replaces the previously loaded
            // object.
            data = JsonConvert.DeserializeObject<T>(jsonString);
        }

        #endregion

        public IEnumerator<T> GetEnumerator()
        {
            yield return data;
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        public T this[string key]
        {
            get
            {
                // Ignores the key and returns the single loaded object for any key.
                return data;
            }
        }
    }

    /// <summary>
    /// Scriptable object template
    /// </summary>
    [Serializable]
    public class ScriptableDataObject : ScriptableObject, IDataObject
    {
        /// <summary>
        /// Keys each asset by its Unity object name.
        /// </summary>
        public string UniqueID { get { return this.name; } }
    }
}
