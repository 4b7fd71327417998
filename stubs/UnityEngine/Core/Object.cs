// Stands in for Unity: UnityEngine.Object, its null rule, Instantiate, Destroy and the Find functions.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public enum FindObjectsSortMode { None, InstanceID }

    public enum FindObjectsInactive { Exclude, Include }

    [Flags]
    public enum HideFlags { HideAndDontSave = 61 }

    public class Object
    {
        private static int nextId;
        private readonly int instanceId = ++nextId;
        internal bool destroyed;

        public virtual string name { get; set; } = "";
        public HideFlags hideFlags { get; set; }

        public override string ToString() => $"{name} ({GetType().Name})";

        private static bool IsNull(Object o) => ReferenceEquals(o, null) || o.destroyed;

        public static bool operator ==(Object a, Object b)
        {
            bool aNull = IsNull(a), bNull = IsNull(b);
            if (aNull || bNull)
                return aNull && bNull;
            return ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b) => !(a == b);

        public static implicit operator bool(Object o) => !IsNull(o);

        public override bool Equals(object other) => other is Object o ? this == o : other == null && IsNull(this);

        public override int GetHashCode() => instanceId;

        public static void Destroy(Object obj, float t = 0f)
        {
            if (!IsNull(obj))
                Engine.ScheduleDestroy(obj, t);
        }

        public static void DestroyImmediate(Object obj)
        {
            if (!IsNull(obj))
                Engine.DestroyNow(obj);
        }

        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target as GameObject ?? (target as Component)?.gameObject;
            if (go != null)
                go.transform.root.gameObject.sceneName = Engine.DontDestroyScene;
        }

        public static T Instantiate<T>(T original) where T : Object => (T)Clone(original, null);

        public static T Instantiate<T>(T original, Transform parent) where T : Object => Instantiate(original, parent, false);

        public static T Instantiate<T>(T original, Transform parent, bool worldPositionStays) where T : Object
        {
            var clone = (T)Clone(original, go => go.transform.SetParent(parent, worldPositionStays));
            return clone;
        }

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
        {
            return (T)Clone(original, go =>
            {
                go.transform.position = position;
                go.transform.rotation = rotation;
            });
        }

        public static T FindFirstObjectByType<T>() where T : Object => FindObjectsByType<T>(FindObjectsInactive.Exclude, FindObjectsSortMode.InstanceID).FirstOrDefault();

        public static T FindFirstObjectByType<T>(FindObjectsInactive findObjectsInactive) where T : Object => FindObjectsByType<T>(findObjectsInactive, FindObjectsSortMode.InstanceID).FirstOrDefault();

        public static T FindAnyObjectByType<T>() where T : Object => FindFirstObjectByType<T>();

        public static T[] FindObjectsByType<T>(FindObjectsSortMode sortMode) where T : Object => FindObjectsByType<T>(FindObjectsInactive.Exclude, sortMode);

        /// <summary>
        /// The sortMode argument is ignored and results keep registration order; Unity sorts by
        /// instance ID when asked. Any T that is neither a Component type nor an interface is
        /// looked up among GameObjects only, so other Object types such as ScriptableObject are not
        /// found, unlike in Unity.
        /// </summary>
        public static T[] FindObjectsByType<T>(FindObjectsInactive findObjectsInactive, FindObjectsSortMode sortMode) where T : Object
        {
            bool include = findObjectsInactive == FindObjectsInactive.Include;
            IEnumerable<Object> all = typeof(Component).IsAssignableFrom(typeof(T)) || typeof(T).IsInterface
                ? Engine.Components.Where(c => !c.gameObject.IsAsset && (include || c.gameObject.activeInHierarchy))
                : Engine.GameObjects.Where(g => !g.IsAsset && (include || g.activeInHierarchy));
            return all.OfType<T>().ToArray();
        }

        // Instantiate: copies the object (a GameObject with its children and components), re-points
        // references into the copied hierarchy to the copies, then wakes the copies as Unity does.
        private static Object Clone(Object original, Action<GameObject> place)
        {
            if (IsNull(original))
                throw new ArgumentException("The Object you want to instantiate is null.");
            GameObject sourceGo = original as GameObject ?? (original as Component)?.gameObject;
            if (sourceGo == null)
            {
                // A copy made this way gets every field, private or public, with no serialization
                // check. Unity copies only serialized fields when instantiating such an object.
                var copy = (Object)CloneValue(original, new Dictionary<object, object>(ReferenceEqualityComparer.Instance), true);
                copy.name = original.name + "(Clone)";
                return copy;
            }
            var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            GameObject result = null;
            Engine.Build(() =>
            {
                result = CloneHierarchy(sourceGo, map);
                result.name = sourceGo.name + "(Clone)";
                result.sceneName = Engine.ActiveSceneName;
                result.IsAsset = false;
                foreach (var pair in map.ToList())
                {
                    if (pair.Key is Component source)
                        CopyFields(source, (Component)pair.Value, map);
                }
                place?.Invoke(result);
            });
            return original is GameObject ? result : (Object)map[original];
        }

        private static GameObject CloneHierarchy(GameObject source, Dictionary<object, object> map)
        {
            var go = new GameObject(source.name, true);
            go.SetActiveSilently(source.activeSelf);
            go.tag = source.tag;
            go.layer = source.layer;
            map[source] = go;
            foreach (var component in source.ComponentList)
            {
                if (component is Transform)
                {
                    if (component.GetType() != typeof(Transform))
                        go.AddComponentRaw(component.GetType());
                    continue;
                }
                var copy = go.AddComponentRaw(component.GetType());
                if (component is Behaviour behaviour)
                    ((Behaviour)copy).enabled = behaviour.enabled;
                map[component] = copy;
            }
            map[source.transform] = go.transform;
            go.transform.localPosition = source.transform.localPosition;
            go.transform.localRotation = source.transform.localRotation;
            go.transform.localScale = source.transform.localScale;
            foreach (Transform child in source.transform)
            {
                var childCopy = CloneHierarchy(child.gameObject, map);
                childCopy.transform.SetParent(go.transform, false);
            }
            return go;
        }

        private static void CopyFields(Component source, Component target, Dictionary<object, object> map)
        {
            bool engineType = source.GetType().Assembly == typeof(Object).Assembly;
            for (Type t = source.GetType(); t != null && t != typeof(Component) && t != typeof(Behaviour) && t != typeof(MonoBehaviour) && t != typeof(Transform); t = t.BaseType)
            {
                foreach (var field in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (!engineType && !IsSerialized(field))
                        continue;
                    if (typeof(Delegate).IsAssignableFrom(field.FieldType))
                        continue;
                    field.SetValue(target, CloneValue(field.GetValue(source), map, false));
                }
            }
        }

        private static bool IsSerialized(FieldInfo field)
        {
            if (field.IsNotSerialized || field.IsInitOnly)
                return false;
            if (!field.IsPublic && field.GetCustomAttribute<SerializeField>() == null)
                return false;
            Type type = field.FieldType;
            Type element = type.IsArray ? type.GetElementType()
                : type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>) ? type.GetGenericArguments()[0] : type;
            // Any struct passes this check, and so does any [Serializable] class such as
            // Dictionary. Unity skips structs that are not marked [Serializable], and it does not
            // serialize dictionaries.
            return element.IsPrimitive || element.IsEnum || element == typeof(string) || element.IsValueType
                || typeof(Object).IsAssignableFrom(element) || element.IsSerializable
                || element.Assembly == typeof(Object).Assembly;
        }

        private static object CloneValue(object value, Dictionary<object, object> map, bool root)
        {
            if (value == null || value is string || value.GetType().IsValueType)
                return value;
            // Through the map, a plain object that two fields share stays shared in the copy.
            // Unity serializes such objects by value, so each field gets its own copy, except
            // where SerializeReference is used.
            if (map.TryGetValue(value, out var mapped))
                return mapped;
            if (value is Object && !root)
                return value;
            if (value is Array array)
            {
                var copy = (Array)array.Clone();
                for (int i = 0; i < copy.Length; i++)
                    copy.SetValue(CloneValue(array.GetValue(i), map, false), i);
                return copy;
            }
            Type type = value.GetType();
            if (value is IList list && type.IsGenericType)
            {
                var copy = (IList)Activator.CreateInstance(type);
                foreach (var item in list)
                    copy.Add(CloneValue(item, map, false));
                return copy;
            }
            if (typeof(Delegate).IsAssignableFrom(type) || (!root && !type.IsSerializable && type.Assembly != typeof(Object).Assembly))
                return value;
            object clone = System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(type);
            map[value] = clone;
            for (Type t = type; t != null && t != typeof(object); t = t.BaseType)
            {
                foreach (var field in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (field.Name == nameof(instanceId) && t == typeof(Object))
                        continue;
                    field.SetValue(clone, CloneValue(field.GetValue(value), map, false));
                }
            }
            if (clone is Object o)
                typeof(Object).GetField(nameof(instanceId), BindingFlags.Instance | BindingFlags.NonPublic).SetValue(o, ++nextId);
            return clone;
        }
    }
}
