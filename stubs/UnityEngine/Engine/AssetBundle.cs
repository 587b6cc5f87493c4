// Stand-in for Unity's AssetBundle. No archive format is read: the player or a test registers a bundle
// (named assets, e.g. prefabs, and scene paths) for a file path, and LoadFromFile returns it. As in
// Unity, a bundle already loaded and not unloaded cannot be loaded again.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    public class AssetBundle : Object
    {
        static readonly Dictionary<string, AssetBundle> registry = new Dictionary<string, AssetBundle>();

        readonly Dictionary<string, Object> assets = new Dictionary<string, Object>();
        readonly string[] scenePaths;
        bool loaded;

        // Not Unity API: a bundle holding these assets (asset path -> asset) and scenes (scene paths).
        public AssetBundle(IDictionary<string, Object> assets, params string[] scenePaths)
        {
            if (assets != null)
            {
                foreach (var pair in assets) this.assets[pair.Key.ToLowerInvariant()] = pair.Value;
            }
            this.scenePaths = scenePaths ?? new string[0];
        }

        // Not Unity API: makes LoadFromFile(path) return this bundle; a null bundle removes the entry.
        public static void Register(string path, AssetBundle bundle)
        {
            string key = Path.GetFullPath(path);
            if (bundle == null) registry.Remove(key);
            else registry[key] = bundle;
        }

        public static AssetBundle LoadFromFile(string path)
        {
            AssetBundle bundle;
            if (string.IsNullOrEmpty(path) || !registry.TryGetValue(Path.GetFullPath(path), out bundle))
            {
                Debug.LogError("Unable to open archive file: " + path);
                return null;
            }
            if (bundle.loaded)
            {
                Debug.LogError("The AssetBundle '" + path + "' can't be loaded because another AssetBundle with the same files is already loaded.");
                return null;
            }
            bundle.loaded = true;
            bundle.name = Path.GetFileName(path);
            return bundle;
        }

        public bool isStreamedSceneAssetBundle
        {
            get { return scenePaths.Length > 0; }
        }

        public string[] GetAllAssetNames()
        {
            return new List<string>(assets.Keys).ToArray();
        }

        public string[] GetAllScenePaths()
        {
            return (string[])scenePaths.Clone();
        }

        public Object LoadAsset(string name)
        {
            return LoadAsset<Object>(name);
        }

        // Matches the full asset path or the file name with or without extension, ignoring case.
        public T LoadAsset<T>(string name) where T : Object
        {
            if (name == null) throw new ArgumentNullException(nameof(name));
            if (!loaded) return null;
            string key = name.ToLowerInvariant();
            foreach (var pair in assets)
            {
                bool match = pair.Key == key || Path.GetFileName(pair.Key) == key
                    || Path.GetFileNameWithoutExtension(pair.Key) == key;
                if (match && pair.Value is T asset) return asset;
            }
            return null;
        }

        public void Unload(bool unloadAllLoadedObjects)
        {
            loaded = false;
        }
    }
}
