// Stands in for Unity: Time, Debug, Application, QualitySettings and the coroutine yield types.
using System;

namespace UnityEngine
{
    public static class Time
    {
        public static float time { get; internal set; }
        public static float deltaTime { get; internal set; }
        public static float unscaledTime { get; internal set; }
        public static float unscaledDeltaTime { get; internal set; }
        public static float fixedTime { get; internal set; }
        public static float fixedDeltaTime { get; set; } = 0.02f;
        public static float timeScale { get; set; } = 1f;
        public static int frameCount { get; internal set; }

        internal static void Reset()
        {
            time = deltaTime = unscaledTime = unscaledDeltaTime = fixedTime = 0f;
            fixedDeltaTime = 0.02f;
            timeScale = 1f;
            frameCount = 0;
        }
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);

        /// <summary>
        /// The context argument is ignored in this stub, unlike Unity, which uses it to highlight
        /// that object in the editor.
        /// </summary>
        public static void LogWarning(object message, Object context = null) => Console.WriteLine("Warning: " + message);

        public static void LogError(object message, Object context = null) => Console.WriteLine("Error: " + message);

        public static void LogException(Exception exception) => Console.WriteLine("Exception: " + exception);
    }

    public static class Application
    {
        public static int targetFrameRate { get; set; } = -1;
        public static bool isQuitting { get; private set; }

        /// <summary>
        /// Quit only raises the isQuitting flag here, while Unity closes the running player.
        /// </summary>
        public static void Quit() => isQuitting = true;

        internal static void Reset()
        {
            targetFrameRate = -1;
            isQuitting = false;
            QualitySettings.vSyncCount = 1;
        }
    }

    public static class QualitySettings
    {
        public static int vSyncCount { get; set; } = 1;
    }

    public class YieldInstruction
    {
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal bool done;
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds)
        {
            this.seconds = seconds;
        }
    }
}
