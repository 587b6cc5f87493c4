// Stand-in for Unity's WWW for "file://" URLs: reads the file (error set when it cannot), is a
// yield instruction that waits until done, and GetAudioClip decodes WAV or OGG for real; a file that
// does not decode gives a clip whose loadState is Failed.
using System;
using System.IO;

namespace UnityEngine
{
    public class WWW : CustomYieldInstruction
    {
        readonly string path;
        byte[] bytes;
        string failure;
        bool done;
        AudioClip audioClip;

        public WWW(string url)
        {
            path = LocalPath(url);
            try
            {
                if (path == null) throw new IOException("only file:// URLs can be read");
                bytes = File.ReadAllBytes(path);
            }
            catch (Exception e)
            {
                failure = "Cannot read " + url + ": " + e.Message;
            }
            done = true;
        }

        public bool isDone
        {
            get { return done; }
        }

        public string error
        {
            get { return failure; }
        }

        public override bool keepWaiting
        {
            get { return !done; }
        }

        public AudioClip GetAudioClip(bool threeD, bool stream)
        {
            return GetAudioClip(threeD, stream, AudioType.UNKNOWN);
        }

        public AudioClip GetAudioClip(bool threeD, bool stream, AudioType audioType)
        {
            if (audioClip != null) return audioClip;
            string name = path != null ? Path.GetFileNameWithoutExtension(path) : "";
            if (audioType == AudioType.UNKNOWN && path != null) audioType = AudioFileDecoder.TypeFromExtension(path);
            var decoded = bytes != null ? AudioFileDecoder.Decode(bytes, audioType) : null;
            audioClip = decoded != null
                ? AudioClip.FromSamples(name, decoded.Samples, decoded.Channels, decoded.SampleRate)
                : AudioClip.Failed(name);
            return audioClip;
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
