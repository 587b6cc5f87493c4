// Stand-in for Unity's OpenVR XR plugin settings and loader: OpenVRSettings holds the values the
// game fills in before starting XR (initialisation type, stereo mode, mirror view, app key, action
// manifest path); OpenVRLoader records whether it is initialised and running. No native plugin.
using System.IO;
using System.Security.Cryptography;
using System.Text;
using UnityEngine;
using UnityEngine.XR.Management;

namespace Unity.XR.OpenVR
{
    public class OpenVRSettings : ScriptableObject
    {
        public enum StereoRenderingModes
        {
            MultiPass = 0,
            SinglePassInstanced = 1,
        }

        public enum InitializationTypes
        {
            Scene = 1,
            Overlay = 2,
        }

        public enum MirrorViewModes
        {
            None = 0,
            Left,
            Right,
            OpenVR,
        }

        static OpenVRSettings s_Settings;

        public StereoRenderingModes StereoRenderingMode = StereoRenderingModes.SinglePassInstanced;
        public InitializationTypes InitializationType = InitializationTypes.Scene;
        public MirrorViewModes MirrorView = MirrorViewModes.Right;
        public string EditorAppKey;
        public string ActionManifestFileRelativeFilePath;

        public static OpenVRSettings GetSettings(bool create = true)
        {
            if (s_Settings == null && create) s_Settings = CreateInstance<OpenVRSettings>();
            return s_Settings;
        }

        /// <summary>A key unique to this application: its product name and a hash of its data path.</summary>
        public string GenerateEditorAppKey()
        {
            string product = Application.productName ?? "";
            var name = new StringBuilder();
            foreach (char c in product.ToLowerInvariant())
            {
                if (char.IsLetterOrDigit(c)) name.Append(c);
            }
            byte[] hash;
            using (SHA1 sha = SHA1.Create())
            {
                hash = sha.ComputeHash(Encoding.UTF8.GetBytes(Application.dataPath ?? ""));
            }
            var hex = new StringBuilder();
            for (int i = 0; i < 8; i++) hex.Append(hash[i].ToString("x2"));
            return "application.generated.unity." + name + "." + hex + ".exe";
        }

        /// <summary>The action manifest's path relative to the application's folder.</summary>
        public void InitializeActionManifestFileRelativeFilePath()
        {
            ActionManifestFileRelativeFilePath = Path.Combine("StreamingAssets", "SteamVR", "actions.json").Replace('\\', '/');
        }
    }

    public class OpenVRLoader : XRLoader
    {
        public bool initialized { get; private set; }
        public bool running { get; private set; }

        public override bool Initialize()
        {
            initialized = true;
            return true;
        }

        public override bool Start()
        {
            running = initialized;
            return running;
        }

        public override bool Stop()
        {
            running = false;
            return true;
        }

        public override bool Deinitialize()
        {
            running = false;
            initialized = false;
            return true;
        }
    }
}
