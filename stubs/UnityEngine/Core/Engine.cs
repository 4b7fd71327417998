// Stands in for Unity: the player loop. The host (the start or a test) drives it one frame at a
// time; it wakes objects, sends Unity's messages in Unity's order, runs coroutines and destroys.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class Engine
    {
        internal const string DontDestroyScene = "DontDestroyOnLoad";
        /// <summary>
        /// Every frame lasts exactly this long, and Time.deltaTime is this value times timeScale.
        /// In Unity, each frame's length is the real time the frame took.
        /// </summary>
        public const float FrameTime = 1f / 60f;

        internal static readonly List<GameObject> GameObjects = new List<GameObject>();
        internal static readonly List<Component> Components = new List<Component>();
        private static readonly List<(Object target, float time)> pendingDestroy = new List<(Object, float)>();
        private static readonly List<Component> sleepers = new List<Component>();
        private static readonly List<Routine> routines = new List<Routine>();
        private static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
        private static int buildDepth;
        private static int creations;
        private static bool inFrame;

        internal static string ActiveSceneName = "";

        public static event Action FrameStarted;
        public static event Action ResetDone;

        // Exceptions that scripts threw inside messages; Unity logs them and goes on.
        public static readonly List<Exception> Exceptions = new List<Exception>();

        internal static void Register(GameObject go) => GameObjects.Add(go);

        internal static void Register(Component component)
        {
            component.creationIndex = ++creations;
            Components.Add(component);
            sleepers.Add(component);
        }

        // Runs build with waking deferred, then wakes what it made (Awake, OnEnable) in execution
        // order: what a scene load or Instantiate does once every field is in place.
        public static void Build(Action build)
        {
            buildDepth++;
            try
            {
                build();
            }
            finally
            {
                buildDepth--;
            }
            if (buildDepth == 0)
                WakeAll();
        }

        private static void WakeAll()
        {
            foreach (var component in sleepers.OrderBy(Order).ThenBy(c => c.creationIndex).ToList())
            {
                if (!component.destroyed && component.gameObject.activeInHierarchy)
                    Refresh(component);
            }
        }

        internal static void Refresh(GameObject go)
        {
            if (buildDepth > 0)
                return;
            foreach (var component in go.ComponentList.ToList())
                Refresh(component);
            foreach (Transform child in go.transform)
                Refresh(child.gameObject);
        }

        private static void Refresh(Component component)
        {
            if (component.destroyed)
                return;
            bool active = component.gameObject.activeInHierarchy && !component.gameObject.IsAsset;
            if (active && !component.awoken)
            {
                component.awoken = true;
                sleepers.Remove(component);
                Invoke(component, "Awake", null);
            }
            bool enable = active && component.IsEnabledSelf && !component.destroyed;
            if (enable && !component.enableCalled)
            {
                component.enableCalled = true;
                Invoke(component, "OnEnable", null);
            }
            else if (!enable && component.enableCalled)
            {
                component.enableCalled = false;
                if (!component.gameObject.activeInHierarchy)
                    StopCoroutine(component as MonoBehaviour, null);
                Invoke(component, "OnDisable", null);
            }
        }

        private static readonly Dictionary<Type, int> orders = new Dictionary<Type, int>();

        private static int Order(Component c)
        {
            if (!orders.TryGetValue(c.GetType(), out int order))
                orders[c.GetType()] = order = c.GetType().GetCustomAttribute<DefaultExecutionOrder>()?.order ?? 0;
            return order;
        }

        private static bool Live(Component c) => !c.destroyed && c.enableCalled;

        // One frame of FrameTime seconds: fixed steps, Update, coroutines, LateUpdate, then the
        // end of the frame (destroys due, a pending scene load).
        public static void Frame()
        {
            inFrame = true;
            try
            {
                SceneManager.LoadPending();
                Time.frameCount++;
                Time.unscaledDeltaTime = FrameTime;
                Time.unscaledTime += FrameTime;
                Time.deltaTime = FrameTime * Time.timeScale;
                Time.time += Time.deltaTime;
                FrameStarted?.Invoke();
                RunStarts();
                // Fixed steps catch up with Time.time here with no cap. Unity limits how much time
                // one frame may catch up through Time.maximumDeltaTime.
                while (Time.fixedTime + Time.fixedDeltaTime <= Time.time + 1e-5f)
                {
                    Time.fixedTime += Time.fixedDeltaTime;
                    float frameDelta = Time.deltaTime;
                    Time.deltaTime = Time.fixedDeltaTime;
                    Broadcast("FixedUpdate");
                    Time.deltaTime = frameDelta;
                    RunStarts();
                }
                RunStarts();
                Broadcast("Update");
                RunRoutines(false);
                Broadcast("LateUpdate");
                RunRoutines(true);
                DestroyDue();
                SceneManager.LoadPending();
            }
            finally
            {
                inFrame = false;
            }
        }

        public static void Frames(int count)
        {
            for (int i = 0; i < count; i++)
                Frame();
        }

        private static List<Component> Ordered() => Components.Where(Live).OrderBy(Order).ThenBy(c => c.creationIndex).ToList();

        private static void RunStarts()
        {
            foreach (var component in Ordered())
            {
                if (component.started || !Live(component))
                    continue;
                component.started = true;
                Invoke(component, "Start", null);
            }
        }

        private static void Broadcast(string message)
        {
            foreach (var component in Ordered())
            {
                if (component.started && Live(component))
                    Invoke(component, message, null);
            }
        }

        internal static object Invoke(object target, string message, object argument)
        {
            var key = (target.GetType(), message);
            if (!methods.TryGetValue(key, out var method))
            {
                for (Type t = target.GetType(); method == null && t != null && t != typeof(object); t = t.BaseType)
                {
                    method = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                        .FirstOrDefault(m => m.Name == message && m.GetParameters().Length <= 1 && !m.IsGenericMethod);
                }
                methods[key] = method;
            }
            if (method == null)
                return null;
            try
            {
                object result = method.Invoke(target, method.GetParameters().Length == 0 ? null : new[] { argument });
                if (result is IEnumerator routine && target is MonoBehaviour behaviour)
                    StartCoroutine(behaviour, routine);
                return result;
            }
            catch (TargetInvocationException e)
            {
                Exceptions.Add(e.InnerException);
                Debug.LogException(e.InnerException);
                return null;
            }
        }

        private class Routine
        {
            public MonoBehaviour Owner;
            public Coroutine Handle;
            public Stack<IEnumerator> Stack = new Stack<IEnumerator>();
            public object Waiting;
            public float WakeTime;
            public bool Done;
        }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            var r = new Routine { Owner = owner, Handle = new Coroutine() };
            r.Stack.Push(routine);
            routines.Add(r);
            Step(r);
            return r.Handle;
        }

        internal static void StopCoroutine(MonoBehaviour owner, Coroutine handle)
        {
            foreach (var r in routines.Where(r => r.Owner == (object)owner && (handle == null || r.Handle == handle)).ToList())
                Finish(r);
        }

        private static void Finish(Routine r)
        {
            r.Done = true;
            r.Handle.done = true;
            routines.Remove(r);
        }

        private static bool Ready(Routine r, bool endOfFrame)
        {
            switch (r.Waiting)
            {
                case null:
                    return !endOfFrame;
                case WaitForSeconds _:
                    return !endOfFrame && Time.time >= r.WakeTime - 1e-5f;
                case Coroutine c:
                    return !endOfFrame && c.done;
                // Any yield other than null, WaitForSeconds or a Coroutine resumes in the pass
                // after Update, and the end-of-frame pass resumes nothing. This includes
                // WaitForEndOfFrame and WaitForFixedUpdate. Unity resumes WaitForEndOfFrame at the
                // end of the frame and WaitForFixedUpdate after FixedUpdate.
                default:
                    return !endOfFrame;
            }
        }

        private static void RunRoutines(bool endOfFrame)
        {
            foreach (var r in routines.ToList())
            {
                if (r.Done || (r.Owner as Object) == null)
                {
                    if (!r.Done)
                        Finish(r);
                    continue;
                }
                if (Ready(r, endOfFrame))
                    Step(r);
            }
        }

        private static void Step(Routine r)
        {
            while (!r.Done)
            {
                bool more;
                IEnumerator top = r.Stack.Peek();
                try
                {
                    more = top.MoveNext();
                }
                catch (Exception e)
                {
                    Exceptions.Add(e);
                    Debug.LogException(e);
                    Finish(r);
                    return;
                }
                if (!more)
                {
                    r.Stack.Pop();
                    if (r.Stack.Count == 0)
                    {
                        Finish(r);
                        return;
                    }
                    continue;
                }
                object yielded = top.Current;
                if (yielded is IEnumerator nested)
                {
                    r.Stack.Push(nested);
                    continue;
                }
                r.Waiting = yielded;
                if (yielded is WaitForSeconds w)
                    r.WakeTime = Time.time + w.seconds;
                return;
            }
        }

        internal static void ScheduleDestroy(Object target, float delay)
        {
            if (!pendingDestroy.Any(p => ReferenceEquals(p.target, target)))
                pendingDestroy.Add((target, Time.time + delay));
            // Outside a frame and outside Build, a Destroy with no delay takes effect at once.
            // Unity always waits until after the current update loop.
            if (!inFrame && delay <= 0f && buildDepth == 0)
                DestroyDue();
        }

        private static void DestroyDue()
        {
            foreach (var (target, time) in pendingDestroy.ToList())
            {
                if (time > Time.time + 1e-5f)
                    continue;
                pendingDestroy.RemoveAll(p => ReferenceEquals(p.target, target));
                if (target)
                    DestroyNow(target);
            }
        }

        internal static void DestroyNow(Object target)
        {
            switch (target)
            {
                case GameObject go:
                    foreach (Transform child in go.transform)
                        DestroyNow(child.gameObject);
                    foreach (var component in go.ComponentList.ToList())
                        DestroyComponent(component);
                    go.transform.Detach();
                    go.destroyed = true;
                    GameObjects.Remove(go);
                    break;
                case Transform t:
                    DestroyNow(t.gameObject);
                    break;
                case Component component:
                    DestroyComponent(component);
                    component.gameObject.ComponentList.Remove(component);
                    break;
                default:
                    target.destroyed = true;
                    break;
            }
        }

        private static void DestroyComponent(Component component)
        {
            if (component.destroyed)
                return;
            if (component.enableCalled)
            {
                component.enableCalled = false;
                Invoke(component, "OnDisable", null);
            }
            StopCoroutine(component as MonoBehaviour, null);
            if (component.awoken)
                Invoke(component, "OnDestroy", null);
            component.destroyed = true;
            Components.Remove(component);
            sleepers.Remove(component);
        }

        // Unloads the scene's objects (all but DontDestroyOnLoad ones and prefabs), then builds the next.
        internal static void SwitchScene(string sceneName, Action build)
        {
            foreach (var go in GameObjects.Where(g => g.transform.parent == null && !g.IsAsset && g.sceneName != DontDestroyScene).ToList())
                DestroyNow(go);
            ActiveSceneName = sceneName;
            Build(build);
        }

        // Makes a prefab: an object outside every scene that never wakes; Instantiate copies it into the scene.
        public static GameObject Prefab(string name)
        {
            var go = new GameObject(name) { IsAsset = true };
            return go;
        }


        // Forgets every object, time and in-memory preference: a fresh engine for the next test.
        public static void Reset()
        {
            foreach (var go in GameObjects.Where(g => g.transform.parent == null).ToList())
                DestroyNow(go);
            GameObjects.Clear();
            Components.Clear();
            sleepers.Clear();
            routines.Clear();
            pendingDestroy.Clear();
            Exceptions.Clear();
            buildDepth = 0;
            ActiveSceneName = "";
            Time.Reset();
            Application.Reset();
            PlayerPrefs.Reset();
            SceneManager.Reset();
            ResetDone?.Invoke();
        }
    }
}
