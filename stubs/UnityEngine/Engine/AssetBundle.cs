// Stand-in for Unity's AssetBundle: LoadFromFile returns the bundle registered for the path, while no
// bundle of that file is loaded; Unload frees the file.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    public class AssetBundle : Object
    {
        static readonly Dictionary<string, AssetBundle> registry = new Dictionary<string, AssetBundle>();
        // The files of the loaded bundles: as in Unity, a file stays loaded until its bundle is unloaded.
        static readonly HashSet<string> loadedFiles = new HashSet<string>();
        readonly Dictionary<string, Object> assets = new Dictionary<string, Object>();
        readonly string[] scenePaths;
        string file;

        // Not Unity API: a bundle of assets (path -> asset) and scenes.
        public AssetBundle(IDictionary<string, Object> assets, params string[] scenePaths)
        {
            if (assets != null)
            {
                foreach (var pair in assets) this.assets[pair.Key.ToLowerInvariant()] = pair.Value;
            }
            this.scenePaths = scenePaths ?? new string[0];
        }

        // Not Unity API: what LoadFromFile(path) returns (null removes it).
        public static void Register(string path, AssetBundle bundle)
        {
            string key = Path.GetFullPath(path);
            if (bundle == null) registry.Remove(key);
            else registry[key] = bundle;
        }

        public static AssetBundle LoadFromFile(string path)
        {
            if (string.IsNullOrEmpty(path) || !registry.TryGetValue(Path.GetFullPath(path), out AssetBundle bundle))
            {
                Debug.LogError("Unable to open archive file: " + path);
                return null;
            }
            string file = Path.GetFullPath(path);
            if (!loadedFiles.Add(file))
            {
                Debug.LogError("The AssetBundle '" + path + "' can't be loaded because another AssetBundle with the same files is already loaded.");
                return null;
            }
            bundle.file = file;
            bundle.name = Path.GetFileName(path);
            return bundle;
        }

        // The objects already loaded from the bundle are kept (the game unloads with false only).
        public void Unload(bool unloadAllLoadedObjects)
        {
            loadedFiles.Remove(file);
            file = null;
        }

        // Not Unity API: a new run of the player starts with no bundle loaded.
        internal static void HostReset() => loadedFiles.Clear();

        public string[] GetAllAssetNames() => new List<string>(assets.Keys).ToArray();

        public string[] GetAllScenePaths() => (string[])scenePaths.Clone();

        // By path or file name, with or without extension, ignoring case.
        public T LoadAsset<T>(string name) where T : Object
        {
            if (name == null) throw new ArgumentNullException(nameof(name));
            if (file == null) return null;
            string key = name.ToLowerInvariant();
            foreach (var pair in assets)
            {
                bool match = pair.Key == key || Path.GetFileName(pair.Key) == key
                    || Path.GetFileNameWithoutExtension(pair.Key) == key;
                if (match && pair.Value is T asset) return asset;
            }
            return null;
        }
    }
}
