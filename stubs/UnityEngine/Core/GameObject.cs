// Stands in for Unity: GameObject, its components, activation, tags, Find and SendMessage.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum SendMessageOptions { RequireReceiver }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> ComponentList = new List<Component>();
        internal string sceneName;
        private bool asset;
        private bool activeSelfValue = true;

        public GameObject() : this("New Game Object")
        {
        }

        public GameObject(string name) : this(name, false)
        {
        }

        internal GameObject(string name, bool quiet)
        {
            this.name = name;
            sceneName = Engine.ActiveSceneName;
            var t = new Transform();
            t.Attach(this);
            ComponentList.Add(t);
            Engine.Register(this);
        }

        public Transform transform => (Transform)ComponentList[0];
        /// <summary>
        /// Any string is accepted here. Unity throws when the tag is not defined in the project.
        /// </summary>
        public string tag { get; set; } = "Untagged";
        public int layer { get; set; }
        public bool activeSelf => activeSelfValue;
        public bool activeInHierarchy => activeSelfValue && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        internal bool IsAsset
        {
            get => transform.root.gameObject.asset;
            set => asset = value;
        }

        internal void SetActiveSilently(bool value) => activeSelfValue = value;

        public void SetActive(bool value)
        {
            if (activeSelfValue == value)
                return;
            activeSelfValue = value;
            Engine.Refresh(this);
        }

        public bool CompareTag(string tag) => this.tag == tag;

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        public Component AddComponent(Type type)
        {
            var component = AddComponentRaw(type);
            Engine.Refresh(this);
            return component;
        }

        // Adds the component (and the ones it requires) without waking anything yet.
        internal Component AddComponentRaw(Type type)
        {
            foreach (RequireComponent require in type.GetCustomAttributes(typeof(RequireComponent), true))
            {
                if (require.m_Type0 != null && GetComponent(require.m_Type0) == null)
                    AddComponentRaw(require.m_Type0);
            }
            var component = (Component)Activator.CreateInstance(type, true);
            if (component is Transform replacement)
            {
                transform.MoveTo(replacement);
                ComponentList[0] = replacement;
                return replacement;
            }
            component.Attach(this);
            ComponentList.Add(component);
            Engine.Register(component);
            return component;
        }

        internal IEnumerable<Component> Live => ComponentList.Where(c => !c.destroyed);

        public Component GetComponent(Type type) => Live.FirstOrDefault(type.IsInstanceOfType);

        public T GetComponent<T>() => Live.OfType<T>().FirstOrDefault();

        public T[] GetComponents<T>() => Live.OfType<T>().ToArray();

        public bool TryGetComponent<T>(out T component)
        {
            component = GetComponent<T>();
            return component != null;
        }

        public T GetComponentInChildren<T>(bool includeInactive = false) => GetComponentsInChildren<T>(includeInactive).FirstOrDefault();

        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            var found = new List<T>();
            Collect(this, includeInactive, found);
            return found.ToArray();
        }

        private static void Collect<T>(GameObject go, bool includeInactive, List<T> found)
        {
            if (!includeInactive && !go.activeInHierarchy)
                return;
            found.AddRange(go.Live.OfType<T>());
            foreach (Transform child in go.transform)
                Collect(child.gameObject, includeInactive, found);
        }

        public T GetComponentInParent<T>(bool includeInactive = false)
        {
            for (Transform t = transform; t != null; t = t.parent)
            {
                if (!includeInactive && !t.gameObject.activeInHierarchy)
                    continue;
                var component = t.gameObject.GetComponent<T>();
                if (component != null)
                    return component;
            }
            return default;
        }

        /// <summary>
        /// The options argument is ignored, so nothing happens when no component has the method.
        /// Unity logs an error under RequireReceiver.
        /// </summary>
        public void SendMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
        {
            if (!activeInHierarchy)
                return;
            foreach (var component in Live.OfType<MonoBehaviour>().ToList())
                Engine.Invoke(component, methodName, value);
        }

        /// <summary>
        /// Only whole names are compared, so a path such as "A/B" is matched as one name. Unity
        /// follows such a path down the hierarchy.
        /// </summary>
        public static GameObject Find(string name) => Engine.GameObjects.FirstOrDefault(g => g.name == name && !g.IsAsset && g.activeInHierarchy);

        /// <summary>
        /// An undefined tag gives an empty array here. Unity throws.
        /// </summary>
        public static GameObject[] FindGameObjectsWithTag(string tag) => Engine.GameObjects.Where(g => g.tag == tag && !g.IsAsset && g.activeInHierarchy).ToArray();
    }
}
