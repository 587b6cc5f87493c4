// Stand-in for Unity's Microphone: devices the host adds with AddDevice, each fed from a WAV file;
// Start returns a mono clip the device records into in game time (the sound, then silence).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// Unlike Unity, no IsRecording, GetPosition or GetDeviceCaps.
    /// </summary>
    public static class Microphone
    {
        sealed class Recording
        {
            public AudioClip clip;
            public float[] source;
            public double startTime;
            public long written;
            public bool loop;
            public bool active;

            public void CatchUp()
            {
                if (!active) return;
                float[] buffer = clip.RawBuffer;
                long length = clip.samples;
                long target = (long)Math.Floor((Time.time - startTime) * clip.frequency + 1e-6);
                if (!loop && target >= length)
                {
                    target = length;
                    active = false;
                }
                // Past a whole clip's worth, only the last lap is still in the buffer.
                if (target - written > length) written = target - length;
                for (long n = written; n < target; n++) buffer[n % length] = n < source.Length ? source[n] : 0f;
                written = target;
            }
        }

        static readonly List<KeyValuePair<string, string>> deviceFiles = new List<KeyValuePair<string, string>>();
        static readonly Dictionary<string, Recording> recordings = new Dictionary<string, Recording>();

        public static string[] devices
        {
            get { return deviceFiles.ConvertAll(d => d.Key).ToArray(); }
        }

        // Not Unity: a null or empty path is silence.
        public static void AddDevice(string name, string wavPath)
        {
            End(name);
            deviceFiles.RemoveAll(d => d.Key == name);
            deviceFiles.Add(new KeyValuePair<string, string>(name, wavPath));
        }

        // Not Unity: forgets every device (between tests).
        public static void HostReset()
        {
            deviceFiles.Clear();
            recordings.Clear();
        }

        public static AudioClip Start(string deviceName, bool loop, int lengthSec, int frequency)
        {
            string device = Resolve(deviceName);
            if (device == null)
            {
                Debug.LogError("Starting Microphone failed: no device named \"" + deviceName + "\"");
                return null;
            }
            if (lengthSec <= 0 || lengthSec > 3600)
            {
                Debug.LogError("Length of the recording must be between 1 and 3600 seconds (was: " + lengthSec + " seconds)");
                return null;
            }
            if (frequency <= 0)
            {
                Debug.LogError("Frequency of the recording must be positive (was: " + frequency + ")");
                return null;
            }
            string wavPath = deviceFiles.Find(d => d.Key == device).Value;
            float[] source = new float[0];
            if (!string.IsNullOrEmpty(wavPath))
            {
                var decoded = AudioFileDecoder.DecodeFile(wavPath);
                if (decoded == null)
                {
                    Debug.LogError("Starting Microphone failed: cannot read the sound of \"" + device + "\" from " + wavPath);
                    return null;
                }
                source = MonoAt(decoded, frequency);
            }
            End(device);
            var clip = AudioClip.Create("Microphone", lengthSec * frequency, 1, frequency, false);
            var rec = new Recording { clip = clip, source = source, startTime = Time.time, loop = loop, active = true };
            clip.beforeRead = rec.CatchUp;
            recordings[device] = rec;
            return clip;
        }

        public static void End(string deviceName)
        {
            string device = Resolve(deviceName);
            Recording rec;
            if (device == null || !recordings.TryGetValue(device, out rec)) return;
            rec.CatchUp();
            rec.active = false;
            recordings.Remove(device);
        }

        // null or "" is the default device, the first one.
        static string Resolve(string deviceName)
        {
            if (string.IsNullOrEmpty(deviceName)) return deviceFiles.Count > 0 ? deviceFiles[0].Key : null;
            return deviceFiles.Exists(d => d.Key == deviceName) ? deviceName : null;
        }

        static float[] MonoAt(DecodedAudio audio, int frequency)
        {
            int ch = audio.Channels;
            int frames = audio.Samples.Length / ch;
            var mono = new float[frames];
            for (int f = 0; f < frames; f++)
            {
                float sum = 0f;
                for (int c = 0; c < ch; c++) sum += audio.Samples[f * ch + c];
                mono[f] = sum / ch;
            }
            if (audio.SampleRate == frequency || frames == 0) return mono;
            long count = (long)Math.Floor((double)frames * frequency / audio.SampleRate);
            var result = new float[count];
            double step = (double)audio.SampleRate / frequency;
            for (long n = 0; n < count; n++)
            {
                double x = n * step;
                int i = (int)x;
                double t = x - i;
                float a = mono[Math.Min(i, frames - 1)];
                float b = mono[Math.Min(i + 1, frames - 1)];
                result[n] = (float)(a + (b - a) * t);
            }
            return result;
        }
    }
}
