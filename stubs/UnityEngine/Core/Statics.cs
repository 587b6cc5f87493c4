// Stand-ins for Unity's global state: Time, Debug (prints to stdout), Application (quit with
// wantsToQuit), Screen, Cursor, QualitySettings and the serialization attributes.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Time
    {
        public static float time { get; private set; }
        public static float deltaTime { get; private set; }
        public static float unscaledTime { get; private set; }
        public static float timeScale { get; set; } = 1f;
        public static int frameCount { get; private set; }
        internal static void Reset()
        {
            time = deltaTime = unscaledTime = 0;
            frameCount = 0;
            timeScale = 1f;
        }

        internal static void Advance(float dt)
        {
            frameCount++;
            unscaledTime += dt;
            deltaTime = dt * timeScale;
            time += deltaTime;
        }
    }

    public static class Debug
    {
        /// <summary>Where the log goes; the player prints it.</summary>
        public static Action<string> Sink = Console.WriteLine;

        public static void Log(object message) { Sink(Str(message)); }
        public static void Log(object message, Object context) { Log(message); }
        public static void LogWarning(object message) { Sink("Warning: " + Str(message)); }
        public static void LogWarning(object message, Object context) { LogWarning(message); }
        public static void LogError(object message) { Sink("Error: " + Str(message)); }
        public static void LogError(object message, Object context) { LogError(message); }
        public static void LogException(Exception exception) { Sink("Exception: " + exception); }
        public static void LogException(Exception exception, Object context) { LogException(exception); }
        static string Str(object message)
        {
            return message == null ? "Null" : message.ToString();
        }
    }

    public static class Application
    {
        public static string persistentDataPath { get; set; } = ".";
        public static string dataPath { get; set; } = ".";
        /// <summary>
        /// Fixed values make the code always act as a built player in play mode, while Unity
        /// reports the real editor and play state.
        /// </summary>
        public static bool isEditor { get { return false; } }
        public static bool isPlaying { get { return true; } }
        public static string productName { get; set; } = "Player";
        public static int targetFrameRate { get; set; } = -1;
        /// <summary>Set once a Quit goes through; the player stops then.</summary>
        public static bool HasQuit { get; private set; }

        public static event Func<bool> wantsToQuit;
        public static event Action quitting;

        public static void Quit()
        {
            if (wantsToQuit != null)
            {
                foreach (Func<bool> handler in wantsToQuit.GetInvocationList())
                {
                    if (!handler()) return;
                }
            }
            quitting?.Invoke();
            HasQuit = true;
        }

        /// <summary>
        /// Only logs the address, while Unity passes it to the system to open.
        /// </summary>
        public static void OpenURL(string url)
        {
            Debug.Log("OpenURL " + url);
        }

        /// <summary>Forgets the quit handlers and the quit state (a new player run or test).</summary>
        public static void HostReset()
        {
            wantsToQuit = null;
            quitting = null;
            HasQuit = false;
        }
    }

    public static class Screen
    {
        public static int width { get; private set; } = 1280;
        public static int height { get; private set; } = 720;
        public static bool fullScreen { get; set; }
        /// <summary>
        /// The new size applies at once, while Unity applies a resolution change only after the
        /// current frame ends.
        /// </summary>
        public static void SetResolution(int width, int height, bool fullscreen)
        {
            Screen.width = width;
            Screen.height = height;
            fullScreen = fullscreen;
        }

    }

    public enum CursorLockMode
    {
        None = 0,
        Locked = 1,
        Confined = 2
    }

    public static class Cursor
    {
        public static bool visible { get; set; } = true;
        public static CursorLockMode lockState { get; set; }
    }

    public static class QualitySettings
    {
        public static int vSyncCount { get; set; } = 1;
        public static int maxQueuedFrames { get; set; } = 2;
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class SerializeField : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class RangeAttribute : Attribute
    {
        /// <summary>
        /// The bounds are dropped, while Unity keeps them as the attribute's min and max fields for
        /// the Inspector slider.
        /// </summary>
        public RangeAttribute(float min, float max) { }
    }

    public enum RuntimeInitializeLoadType
    {
        AfterSceneLoad = 0,
        BeforeSceneLoad = 1
    }

    [AttributeUsage(AttributeTargets.Method)]
    public sealed class RuntimeInitializeOnLoadMethodAttribute : Attribute
    {
        public RuntimeInitializeOnLoadMethodAttribute() { }
        public RuntimeInitializeOnLoadMethodAttribute(RuntimeInitializeLoadType loadType) { }
    }
}
