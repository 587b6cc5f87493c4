// Stand-in for Unity's OpenVR XR plugin settings: the values the game fills in before starting XR.
using System.IO;
using System.Security.Cryptography;
using System.Text;
using UnityEngine;

namespace Unity.XR.OpenVR
{
    public class OpenVRSettings : ScriptableObject
    {
        public enum StereoRenderingModes
        {
            SinglePassInstanced = 1
        }

        public enum InitializationTypes
        {
            Scene = 1,
            Overlay = 2
        }

        public enum MirrorViewModes
        {
            Right = 2
        }

        static OpenVRSettings s_Settings;

        public StereoRenderingModes StereoRenderingMode = StereoRenderingModes.SinglePassInstanced;
        public InitializationTypes InitializationType = InitializationTypes.Scene;
        public MirrorViewModes MirrorView = MirrorViewModes.Right;
        public string EditorAppKey;
        public string ActionManifestFileRelativeFilePath;

        public static OpenVRSettings GetSettings(bool create)
        {
            if (s_Settings == null && create) s_Settings = CreateInstance<OpenVRSettings>();
            return s_Settings;
        }

        public string GenerateEditorAppKey()
        {
            var name = new StringBuilder();
            foreach (char c in (Application.productName ?? "").ToLowerInvariant())
            {
                if (char.IsLetterOrDigit(c)) name.Append(c);
            }
            byte[] hash = SHA1.HashData(Encoding.UTF8.GetBytes(Application.dataPath ?? ""));
            var hex = new StringBuilder();
            for (int i = 0; i < 8; i++) hex.Append(hash[i].ToString("x2"));
            return "application.generated.unity." + name + "." + hex + ".exe";
        }

        public void InitializeActionManifestFileRelativeFilePath()
        {
            ActionManifestFileRelativeFilePath = Path.Combine("StreamingAssets", "SteamVR", "actions.json").Replace('\\', '/');
        }
    }
}
