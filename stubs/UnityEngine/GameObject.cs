// Engine stand-in: GameObject and Component, with AddComponent running Awake/OnEnable and the component lookups.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal static readonly List<GameObject> all = new List<GameObject>();
        internal readonly List<Component> components = new List<Component>();
        internal bool activeSelfValue = true;
        internal bool dontDestroyOnLoad;

        /// <summary>
        /// This stub accepts any string as a tag. Unity throws when a tag not defined in the Tag
        /// Manager is assigned.
        /// </summary>
        public string tag = "Untagged";
        /// <summary>
        /// This stub keeps any value. Unity accepts only layers 0 to 31 and logs an error
        /// otherwise.
        /// </summary>
        public int layer;

        public GameObject() : this("New Game Object")
        {
        }

        public GameObject(string name) : this(name, new Type[0])
        {
        }

        public GameObject(string name, params Type[] components)
        {
            this.name = name;
            Attach(components.Contains(typeof(RectTransform)) ? new RectTransform() : new Transform());
            all.Add(this);
            foreach (var type in components)
            {
                if (type != typeof(Transform) && type != typeof(RectTransform)) AddComponent(type);
            }
        }

        private GameObject(string name, bool rect)
        {
            this.name = name;
            Attach(rect ? new RectTransform() : new Transform());
            all.Add(this);
        }

        internal static GameObject CreateInactiveShell(string name, bool rect)
        {
            return new GameObject(name, rect);
        }

        public Transform transform
        {
            get { return (Transform)components[0]; }
        }

        public GameObject gameObject
        {
            get { return this; }
        }

        public bool activeSelf
        {
            get { return activeSelfValue; }
        }

        public bool activeInHierarchy
        {
            get
            {
                if (destroyed || !activeSelfValue) return false;
                var parent = transform.parent;
                return parent == null || parent.gameObject.activeInHierarchy;
            }
        }

        public bool CompareTag(string value)
        {
            return tag == value;
        }

        public void SetActive(bool value)
        {
            if (activeSelfValue == value || destroyed) return;
            var was = activeInHierarchy;
            activeSelfValue = value;
            var now = activeInHierarchy;
            if (!was && now) ActivateHierarchy();
            else if (was && !now) DeactivateHierarchy();
        }

        internal void ActivateHierarchy()
        {
            if (!activeInHierarchy) return;
            foreach (var component in components.ToArray())
            {
                if (component is MonoBehaviour behaviour && !behaviour.destroyed) behaviour.Activate();
                if (!activeInHierarchy) return;
            }
            foreach (var child in transform.children.ToArray()) child.gameObject.ActivateHierarchy();
        }

        internal void DeactivateHierarchy()
        {
            foreach (var component in components.ToArray())
            {
                if (component is MonoBehaviour behaviour) behaviour.Deactivate(true);
            }
            foreach (var child in transform.children.ToArray())
            {
                if (child.gameObject.activeSelfValue) child.gameObject.DeactivateHierarchy();
            }
        }

        internal void Attach(Component component)
        {
            component.gameObjectValue = this;
            components.Add(component);
            if (component is MonoBehaviour behaviour) PlayerLoop.behaviours.Add(behaviour);
        }

        public T AddComponent<T>() where T : Component
        {
            return (T)AddComponent(typeof(T));
        }

        public Component AddComponent(Type componentType)
        {
            if (componentType == typeof(Transform)) return transform;
            if (componentType == typeof(RectTransform)) return EnsureRectTransform();
            foreach (RequireComponent required in componentType.GetCustomAttributes(typeof(RequireComponent), true))
            {
                foreach (var type in new[] { required.m_Type0, required.m_Type1, required.m_Type2 })
                {
                    if (type != null && type != componentType && GetComponent(type) == null) AddComponent(type);
                }
            }
            var component = (Component)Activator.CreateInstance(componentType, true);
            Attach(component);
            if (component is MonoBehaviour behaviour && activeInHierarchy) behaviour.Activate();
            return component;
        }

        private RectTransform EnsureRectTransform()
        {
            var old = transform;
            if (old is RectTransform rect) return rect;
            rect = new RectTransform();
            rect.gameObjectValue = this;
            old.CopyStateTo(rect);
            rect.parentValue = old.parentValue;
            if (old.parentValue != null) old.parentValue.children[old.parentValue.children.IndexOf(old)] = rect;
            rect.children.AddRange(old.children);
            foreach (var child in rect.children) child.parentValue = rect;
            components[0] = rect;
            old.destroyed = true;
            return rect;
        }

        public T GetComponent<T>()
        {
            return (T)(object)GetComponent(typeof(T));
        }

        public Component GetComponent(Type type)
        {
            foreach (var component in components)
            {
                if (!component.destroyed && type.IsInstanceOfType(component)) return component;
            }
            return null;
        }

        public T[] GetComponents<T>()
        {
            return components.Where(c => !c.destroyed && c is T).Cast<T>().ToArray();
        }

        public T GetComponentInChildren<T>()
        {
            return GetComponentInChildren<T>(false);
        }

        public T GetComponentInChildren<T>(bool includeInactive)
        {
            return GetComponentsInChildren<T>(includeInactive).FirstOrDefault();
        }

        public T[] GetComponentsInChildren<T>()
        {
            return GetComponentsInChildren<T>(false);
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive)
        {
            var found = new List<T>();
            Collect(found, includeInactive);
            return found.ToArray();
        }

        private void Collect<T>(List<T> found, bool includeInactive)
        {
            if (!includeInactive && !activeInHierarchy) return;
            found.AddRange(GetComponents<T>());
            foreach (var child in transform.children.ToArray()) child.gameObject.Collect(found, includeInactive);
        }

        public T GetComponentInParent<T>()
        {
            for (var t = transform; t != null; t = t.parent)
            {
                if (!t.gameObject.activeInHierarchy) continue;
                var component = t.gameObject.GetComponent<T>();
                if (component != null) return component;
            }
            return default(T);
        }

        public static GameObject Find(string name)
        {
            // This stub matches only the object's own name. In Unity, a name containing '/' is
            // followed as a path through the hierarchy.
            return all.FirstOrDefault(g => !g.destroyed && g.activeInHierarchy && g.name == name);
        }

        internal override void DestroyNow()
        {
            if (destroyed) return;
            if (activeInHierarchy) DeactivateHierarchy();
            var ownTransform = transform;
            DestroyTree();
            ownTransform.Detach();
        }

        private void DestroyTree()
        {
            foreach (var child in transform.children.ToArray()) child.gameObject.DestroyTree();
            // The Transform goes last, so OnDestroy can still reach it.
            foreach (var component in components.Skip(1).ToArray()) component.DestroyComponent();
            transform.DestroyComponent();
            destroyed = true;
            all.Remove(this);
        }
    }

    public class Component : Object
    {
        internal GameObject gameObjectValue;

        public GameObject gameObject
        {
            get { return gameObjectValue; }
        }

        public Transform transform
        {
            get { return gameObjectValue.transform; }
        }

        public override string name
        {
            get { return gameObjectValue != null ? gameObjectValue.name : base.name; }
            set { if (gameObjectValue != null) gameObjectValue.name = value; else base.name = value; }
        }

        public string tag
        {
            get { return gameObject.tag; }
            set { gameObject.tag = value; }
        }

        public bool CompareTag(string value)
        {
            return gameObject.CompareTag(value);
        }

        public T GetComponent<T>()
        {
            return gameObject.GetComponent<T>();
        }

        public Component GetComponent(Type type)
        {
            return gameObject.GetComponent(type);
        }

        public T[] GetComponents<T>()
        {
            return gameObject.GetComponents<T>();
        }

        public T GetComponentInChildren<T>()
        {
            return gameObject.GetComponentInChildren<T>();
        }

        public T GetComponentInChildren<T>(bool includeInactive)
        {
            return gameObject.GetComponentInChildren<T>(includeInactive);
        }

        public T[] GetComponentsInChildren<T>()
        {
            return gameObject.GetComponentsInChildren<T>();
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive)
        {
            return gameObject.GetComponentsInChildren<T>(includeInactive);
        }

        public T GetComponentInParent<T>()
        {
            return gameObject.GetComponentInParent<T>();
        }

        internal override void DestroyNow()
        {
            // In this stub, destroying a Transform destroys its whole game object. Unity refuses
            // to destroy a Transform and logs an error.
            if (this is Transform)
            {
                gameObject.DestroyNow();
                return;
            }
            DestroyComponent();
        }

        internal virtual void DestroyComponent()
        {
            destroyed = true;
            if (gameObjectValue != null) gameObjectValue.components.Remove(this);
        }
    }

    public class Behaviour : Component
    {
        internal bool enabledValue = true;

        public bool enabled
        {
            get { return enabledValue; }
            set
            {
                if (enabledValue == value) return;
                enabledValue = value;
                if (!(this is MonoBehaviour behaviour) || destroyed || !gameObject.activeInHierarchy) return;
                if (value) behaviour.Activate();
                else behaviour.Deactivate(false);
            }
        }

        public bool isActiveAndEnabled
        {
            get { return !destroyed && enabledValue && gameObject.activeInHierarchy; }
        }
    }

    /// <summary>Calls the engine's messages (Awake, Start, Update, ...) by reflection, whatever their access.</summary>
    internal static class Messages
    {
        private static readonly Dictionary<(Type, string, int), MethodInfo> cache = new Dictionary<(Type, string, int), MethodInfo>();

        public static MethodInfo Find(Type type, string message, int parameters)
        {
            lock (cache)
            {
                if (cache.TryGetValue((type, message, parameters), out var method)) return method;
                for (var t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
                {
                    method = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                        .FirstOrDefault(m => m.Name == message && !m.IsGenericMethod && m.GetParameters().Length == parameters);
                    if (method != null) break;
                }
                cache[(type, message, parameters)] = method;
                return method;
            }
        }

        public static object Send(MonoBehaviour target, string message, params object[] args)
        {
            var method = Find(target.GetType(), message, args.Length);
            if (method == null) return null;
            try
            {
                return method.Invoke(target, args.Length == 0 ? null : args);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException ?? e);
                return null;
            }
        }
    }
}
