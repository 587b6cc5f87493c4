// Stand-in for UnityEngine.SceneManagement: a scene is code the host registers under a name; a load
// happens at the end of the frame, a single load first destroying the current scene's objects.
using System;
using System.Collections.Generic;

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode
    {
        Single = 0,
        Additive = 1
    }

    public static class SceneManager
    {
        static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
        static readonly List<KeyValuePair<string, LoadSceneMode>> pending = new List<KeyValuePair<string, LoadSceneMode>>();

        /// <summary>Host: registers the code that builds a scene under its name (or asset-bundle path).</summary>
        public static void RegisterScene(string name, Action build)
        {
            scenes[name] = build;
        }

        public static void LoadScene(string sceneName)
        {
            LoadScene(sceneName, LoadSceneMode.Single);
        }

        public static void LoadScene(string sceneName, LoadSceneMode mode)
        {
            pending.Add(new KeyValuePair<string, LoadSceneMode>(sceneName, mode));
        }

        /// <summary>Loads a scene at once (the host's first scene).</summary>
        public static void HostLoadNow(string sceneName, LoadSceneMode mode)
        {
            Action build;
            if (!scenes.TryGetValue(sceneName, out build))
            {
                Debug.LogError("Scene '" + sceneName + "' couldn't be loaded because it has not been added to the build settings");
                return;
            }
            if (mode == LoadSceneMode.Single)
            {
                Internal.Engine.UnloadScene();
            }
            build();
        }

        internal static void ProcessLoads()
        {
            while (pending.Count > 0)
            {
                var load = pending[0];
                pending.RemoveAt(0);
                HostLoadNow(load.Key, load.Value);
            }
        }
    }
}
