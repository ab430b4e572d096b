// Engine stand-in: Object lifetime (deferred Destroy, == null after it), Instantiate as a real clone, Find.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    public class Object
    {
        private static int nextInstanceId = 1;
        private readonly int instanceId = nextInstanceId++;
        private string objectName = string.Empty;
        internal bool destroyed;

        public virtual string name
        {
            get { return objectName; }
            set { objectName = value; }
        }

        public override string ToString()
        {
            return name + " (" + GetType().FullName + ")";
        }

        public override bool Equals(object other)
        {
            var otherObject = other as Object;
            if (ReferenceEquals(otherObject, null) && other != null) return false;
            return this == otherObject;
        }

        public override int GetHashCode()
        {
            return instanceId;
        }

        private static bool IsAlive(Object o)
        {
            return !ReferenceEquals(o, null) && !o.destroyed;
        }

        public static bool operator ==(Object a, Object b)
        {
            if (ReferenceEquals(a, b)) return true;
            if (ReferenceEquals(b, null)) return !IsAlive(a);
            if (ReferenceEquals(a, null)) return !IsAlive(b);
            return false;
        }

        public static bool operator !=(Object a, Object b)
        {
            return !(a == b);
        }

        public static implicit operator bool(Object o)
        {
            return IsAlive(o);
        }

        public static void Destroy(Object obj)
        {
            Destroy(obj, 0f);
        }

        public static void Destroy(Object obj, float t)
        {
            if (!IsAlive(obj)) return;
            PlayerLoop.ScheduleDestroy(obj, t);
        }

        public static void DestroyImmediate(Object obj)
        {
            DestroyImmediate(obj, false);
        }

        /// <summary>
        /// The allowDestroyingAssets flag is ignored here, so an asset is destroyed like any other
        /// object; Unity refuses to destroy an asset unless the flag is true.
        /// </summary>
        public static void DestroyImmediate(Object obj, bool allowDestroyingAssets)
        {
            if (!IsAlive(obj)) return;
            obj.DestroyNow();
        }

        internal virtual void DestroyNow()
        {
            destroyed = true;
        }

        public static void DontDestroyOnLoad(Object target)
        {
            var go = target as GameObject ?? (target as Component)?.gameObject;
            if (go != null) go.transform.root.gameObject.dontDestroyOnLoad = true;
        }

        public static T FindObjectOfType<T>() where T : Object
        {
            return FindObjectsOfType<T>().FirstOrDefault();
        }

        public static Object FindObjectOfType(Type type)
        {
            return FindObjectsOfType(type).FirstOrDefault();
        }

        public static T[] FindObjectsOfType<T>() where T : Object
        {
            return FindObjectsOfType(typeof(T)).Cast<T>().ToArray();
        }

        public static Object[] FindObjectsOfType(Type type)
        {
            var found = new List<Object>();
            foreach (var go in GameObject.all.ToArray())
            {
                if (go.destroyed || !go.activeInHierarchy) continue;
                if (type == typeof(GameObject)) found.Add(go);
                else found.AddRange(go.components.Where(c => !c.destroyed && type.IsInstanceOfType(c)));
            }
            return found.ToArray();
        }

        public static T Instantiate<T>(T original) where T : Object
        {
            return (T)Clone(original, null, false, Vector3.zero, Quaternion.identity);
        }

        public static T Instantiate<T>(T original, Transform parent) where T : Object
        {
            return (T)Clone(original, parent, false, Vector3.zero, Quaternion.identity);
        }

        /// <summary>
        /// The worldPositionStays argument is ignored, so this overload does the same as the one
        /// without it; Unity, given true, keeps the original's world position rather than its local
        /// one.
        /// </summary>
        public static T Instantiate<T>(T original, Transform parent, bool worldPositionStays) where T : Object
        {
            return (T)Clone(original, parent, false, Vector3.zero, Quaternion.identity);
        }

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
        {
            return (T)Clone(original, null, true, position, rotation);
        }

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent) where T : Object
        {
            return (T)Clone(original, parent, true, position, rotation);
        }

        public static Object Instantiate(Object original)
        {
            return Clone(original, null, false, Vector3.zero, Quaternion.identity);
        }

        private static Object Clone(Object original, Transform parent, bool placed, Vector3 position, Quaternion rotation)
        {
            if (!IsAlive(original)) throw new ArgumentException("The Object you want to instantiate is null.");
            if (!(original is GameObject) && !(original is Component))
            {
                // An asset (ScriptableObject, Material, ...): a copy of its serialized fields.
                var copy = (Object)Activator.CreateInstance(original.GetType(), true);
                var cloner = new Cloner();
                cloner.CopyFields(original, copy);
                copy.name = original.name + "(Clone)";
                return copy;
            }
            var sourceGo = original as GameObject ?? (original as Component)?.gameObject;
            if (sourceGo == null) throw new ArgumentException("Cannot instantiate " + original.GetType());
            var map = new Cloner();
            var root = map.CloneHierarchy(sourceGo, parent);
            root.name = sourceGo.name + "(Clone)";
            if (placed)
            {
                root.transform.position = position;
                root.transform.rotation = rotation;
            }
            map.CopyAllFields();
            root.ActivateHierarchy();
            return map.Map(original);
        }

        /// <summary>Copies a GameObject hierarchy and the serialized fields of its components.</summary>
        private class Cloner
        {
            private readonly Dictionary<Object, Object> map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
            private readonly List<KeyValuePair<Component, Component>> components = new List<KeyValuePair<Component, Component>>();

            public Object Map(Object source)
            {
                return map.TryGetValue(source, out var clone) ? clone : source;
            }

            public GameObject CloneHierarchy(GameObject source, Transform parent)
            {
                var clone = GameObject.CreateInactiveShell(source.name, source.transform is RectTransform);
                clone.activeSelfValue = source.activeSelf;
                clone.tag = source.tag;
                clone.layer = source.layer;
                map[source] = clone;
                map[source.transform] = clone.transform;
                source.transform.CopyStateTo(clone.transform);
                if (parent != null) clone.transform.AttachTo(parent);
                foreach (var component in source.components)
                {
                    if (component is Transform) continue;
                    var copy = (Component)Activator.CreateInstance(component.GetType(), true);
                    clone.Attach(copy);
                    map[component] = copy;
                    components.Add(new KeyValuePair<Component, Component>(component, copy));
                }
                foreach (var child in source.transform.children.ToArray())
                    CloneHierarchy(child.gameObject, clone.transform);
                return clone;
            }

            public void CopyAllFields()
            {
                foreach (var pair in components)
                {
                    CopyFields(pair.Key, pair.Value);
                    if (pair.Key is Behaviour b) ((Behaviour)pair.Value).enabledValue = b.enabledValue;
                }
            }

            public void CopyFields(object source, object target)
            {
                for (var type = source.GetType(); type != null && type != typeof(Object); type = type.BaseType)
                {
                    if (type == typeof(Component) || type == typeof(Behaviour) || type == typeof(MonoBehaviour)) continue;
                    foreach (var field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        if (!IsSerialized(field)) continue;
                        field.SetValue(target, CopyValue(field.GetValue(source), 0));
                    }
                }
            }

            private static bool IsSerialized(FieldInfo field)
            {
                if ((field.Attributes & FieldAttributes.NotSerialized) != 0 || field.IsInitOnly || field.IsLiteral) return false;
                if (typeof(Delegate).IsAssignableFrom(field.FieldType)) return false;
                if (field.Name.Contains("k__BackingField")) return field.IsDefined(typeof(SerializeField), false);
                return field.IsPublic || field.IsDefined(typeof(SerializeField), false) || field.DeclaringType.Assembly == typeof(Object).Assembly;
            }

            private object CopyValue(object value, int depth)
            {
                // Past depth 10 the clone shares the original's reference, and a null stays null;
                // Unity's serializer does not go past that depth, and it gives a null list, array
                // or [Serializable] class field a new empty instance on the copy.
                if (value == null || depth > 10) return value;
                if (value is Object o) return Map(o);
                var type = value.GetType();
                // A struct is returned as it is, so any list or class it holds is shared between
                // the original and the clone; Unity serializes a struct's fields, so its clone
                // gets copies of them.
                if (type.IsPrimitive || type.IsEnum || value is string || type.IsValueType) return value;
                if (value is Array array)
                {
                    var copy = Array.CreateInstance(type.GetElementType(), array.Length);
                    for (var i = 0; i < array.Length; i++) copy.SetValue(CopyValue(array.GetValue(i), depth + 1), i);
                    return copy;
                }
                if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
                {
                    var list = (IList)Activator.CreateInstance(type);
                    foreach (var item in (IList)value) list.Add(CopyValue(item, depth + 1));
                    return list;
                }
                if (type.IsDefined(typeof(SerializableAttribute), false) && !(value is IDictionary) && !(value is Delegate))
                {
                    var copy = type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null
                        ? Activator.CreateInstance(type, true)
                        : RuntimeHelpers.GetUninitializedObject(type);
                    CopyFields(value, copy);
                    return copy;
                }
                // Anything else, such as a dictionary or a class without [Serializable], is shared
                // by reference with the original; Unity does not serialize such fields, so its
                // clone keeps what the new instance's constructor or field initializers set.
                return value;
            }
        }
    }
}
