// Stands in for Unity: SceneManager. Scenes are not files here: the host registers a builder per
// scene name that creates the scene's objects, and LoadScene runs it at the end of the frame.
using System;
using System.Collections.Generic;

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single }

    public struct Scene
    {
        internal Scene(string name)
        {
            this.name = name;
        }

        public string name { get; }
    }

    public static class SceneManager
    {
        private static readonly Dictionary<string, Action> builders = new Dictionary<string, Action>();
        private static string pending;

        public static event Action<Scene, LoadSceneMode> sceneLoaded;

        public static void RegisterScene(string name, Action build) => builders[name] = build;

        public static Scene GetActiveScene() => new Scene(Engine.ActiveSceneName);

        public static void LoadScene(string sceneName)
        {
            if (!builders.ContainsKey(sceneName))
            {
                Debug.LogError($"Scene '{sceneName}' couldn't be loaded because it has not been added to the build settings.");
                return;
            }
            pending = sceneName;
        }

        public static void MoveGameObjectToScene(GameObject go, Scene scene) => go.sceneName = scene.name;

        internal static void LoadPending()
        {
            if (pending == null)
                return;
            string name = pending;
            pending = null;
            Engine.SwitchScene(name, builders[name]);
            sceneLoaded?.Invoke(GetActiveScene(), LoadSceneMode.Single);
        }

        internal static void Reset()
        {
            pending = null;
            sceneLoaded = null;
        }
    }
}
