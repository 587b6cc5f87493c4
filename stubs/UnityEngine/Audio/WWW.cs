// Stand-in for Unity's WWW for "file://" URLs: a yield instruction done at once; GetAudioClip decodes
// WAV or OGG, a file that cannot be read or decoded gives a clip whose loadState is Failed.
using System;
using System.IO;

namespace UnityEngine
{
    public class WWW : CustomYieldInstruction, IDisposable
    {
        readonly string path;
        readonly byte[] bytes;
        AudioClip audioClip;

        public WWW(string url)
        {
            path = LocalPath(url);
            try
            {
                if (path != null) bytes = File.ReadAllBytes(path);
            }
            catch (Exception)
            {
            }
        }

        public override bool keepWaiting { get { return false; } }

        public AudioClip GetAudioClip(bool threeD, bool stream)
        {
            if (audioClip != null) return audioClip;
            string name = path != null ? Path.GetFileNameWithoutExtension(path) : "";
            var decoded = AudioFileDecoder.Decode(bytes, path);
            audioClip = decoded != null ? AudioClip.FromSamples(name, decoded.Samples, decoded.Channels, decoded.SampleRate) : AudioClip.Failed(name);
            return audioClip;
        }

        // The clip it made stays; the stand-in holds nothing native to free.
        public void Dispose()
        {
        }

        static string LocalPath(string url)
        {
            if (url == null || !url.StartsWith("file://", StringComparison.OrdinalIgnoreCase)) return null;
            string p = url.Substring("file://".Length);
            // "file:///C:/x" on Windows names "C:/x".
            if (p.Length > 2 && p[0] == '/' && p[2] == ':') p = p.Substring(1);
            if (!File.Exists(p) && p.Contains("%")) p = Uri.UnescapeDataString(p);
            return p;
        }
    }
}
