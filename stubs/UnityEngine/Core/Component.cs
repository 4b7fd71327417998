// Stands in for Unity: Component, Behaviour and MonoBehaviour (coroutines, print), ScriptableObject.
using System;
using System.Collections;

namespace UnityEngine
{
    public class Component : Object
    {
        private GameObject owner;
        internal bool awoken;
        internal bool started;
        internal bool enableCalled;
        internal int creationIndex;

        internal void Attach(GameObject go) => owner = go;

        public GameObject gameObject => owner;
        public Transform transform => owner.transform;

        public override string name
        {
            get => owner != null ? owner.name : base.name;
            set
            {
                if (owner != null)
                    owner.name = value;
                else
                    base.name = value;
            }
        }

        public bool CompareTag(string tag) => owner.CompareTag(tag);

        public T GetComponent<T>() => owner.GetComponent<T>();

        public T[] GetComponents<T>() => owner.GetComponents<T>();

        public bool TryGetComponent<T>(out T component) => owner.TryGetComponent(out component);

        public T GetComponentInChildren<T>(bool includeInactive = false) => owner.GetComponentInChildren<T>(includeInactive);

        public T[] GetComponentsInChildren<T>(bool includeInactive = false) => owner.GetComponentsInChildren<T>(includeInactive);

        public T GetComponentInParent<T>(bool includeInactive = false) => owner.GetComponentInParent<T>(includeInactive);

        // Whether this component takes part in the frame: woken, active and (for a Behaviour) enabled.
        internal virtual bool IsEnabledSelf => true;
    }

    public class Behaviour : Component
    {
        private bool enabledValue = true;

        public bool enabled
        {
            get => enabledValue;
            set
            {
                if (enabledValue == value)
                    return;
                enabledValue = value;
                if (gameObject != null)
                    Engine.Refresh(gameObject);
            }
        }

        public bool isActiveAndEnabled => enabledValue && gameObject.activeInHierarchy && !destroyed;

        internal override bool IsEnabledSelf => enabledValue;
    }

    public class MonoBehaviour : Behaviour
    {
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            if (!gameObject.activeInHierarchy)
            {
                Debug.LogError($"Coroutine couldn't be started because the game object '{name}' is inactive!");
                return null;
            }
            return Engine.StartCoroutine(this, routine);
        }

        /// <summary>
        /// Only a Coroutine handle can be stopped here; Unity also stops by IEnumerator or method
        /// name and has StopAllCoroutines.
        /// </summary>
        public void StopCoroutine(Coroutine routine) => Engine.StopCoroutine(this, routine);

        public static void print(object message) => Debug.Log(message);
    }

    public class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject => (T)CreateInstance(typeof(T));

        public static ScriptableObject CreateInstance(Type type)
        {
            var instance = (ScriptableObject)Activator.CreateInstance(type, true);
            Engine.Invoke(instance, "Awake", null);
            Engine.Invoke(instance, "OnEnable", null);
            return instance;
        }
    }

    /// <summary>
    /// Only enter and exit exist here; Unity also has OnStateUpdate, OnStateMove, OnStateIK and the
    /// state machine enter and exit callbacks.
    /// </summary>
    public class StateMachineBehaviour : ScriptableObject
    {
        public virtual void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
        {
        }

        public virtual void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
        {
        }
    }
}
