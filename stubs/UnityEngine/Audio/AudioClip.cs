// Stand-in for Unity's AudioClip: interleaved float samples (channels per frame, frequency frames
// a second) with Create, SetData and GetData (both wrap around the end), and its load state.
using System;

namespace UnityEngine
{
    public enum AudioDataLoadState
    {
        Unloaded = 0,
        Loading = 1,
        Loaded = 2,
        Failed = 3
    }

    public sealed class AudioClip : Object
    {
        float[] data = new float[0];
        int channelCount = 1;
        int sampleRate = 44100;
        AudioDataLoadState state = AudioDataLoadState.Unloaded;
        // Set while a microphone records into this clip: brings the recording up to the present
        // before anyone reads the samples.
        internal Action beforeRead;

        AudioClip()
        {
        }

        /// <summary>Frames (samples per channel).</summary>
        public int samples
        {
            get { return data.Length / channelCount; }
        }

        public int channels
        {
            get { return channelCount; }
        }

        public int frequency
        {
            get { return sampleRate; }
        }

        public float length
        {
            get { return sampleRate > 0 ? samples / (float)sampleRate : 0f; }
        }

        public AudioDataLoadState loadState
        {
            get { return state; }
        }

        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
        {
            if (lengthSamples <= 0) throw new ArgumentException("Length of created clip must be larger than 0");
            if (channels <= 0) throw new ArgumentException("Number of channels in created clip must be greater than 0");
            if (frequency <= 0) throw new ArgumentException("Frequency in created clip must be greater than 0");
            return FromSamples(name, new float[(long)lengthSamples * channels], channels, frequency);
        }

        internal static AudioClip FromSamples(string name, float[] interleaved, int channels, int frequency)
        {
            var clip = new AudioClip();
            clip.name = name;
            clip.data = interleaved;
            clip.channelCount = channels;
            clip.sampleRate = frequency;
            clip.state = AudioDataLoadState.Loaded;
            return clip;
        }

        internal static AudioClip Failed(string name)
        {
            var clip = new AudioClip();
            clip.name = name;
            clip.state = AudioDataLoadState.Failed;
            return clip;
        }

        /// <summary>Writes interleaved samples from frame offsetSamples on, wrapping past the end.</summary>
        public bool SetData(float[] data, int offsetSamples)
        {
            if (data == null) throw new ArgumentNullException(nameof(data));
            if (state != AudioDataLoadState.Loaded || this.data.Length == 0 || offsetSamples < 0) return false;
            int total = this.data.Length;
            long start = (long)offsetSamples * channelCount % total;
            int count = Math.Min(data.Length, total);
            for (int i = 0; i < count; i++)
            {
                this.data[(start + i) % total] = data[i];
            }
            return true;
        }

        /// <summary>Reads interleaved samples from frame offsetSamples on, wrapping past the end.</summary>
        public bool GetData(float[] data, int offsetSamples)
        {
            if (data == null) throw new ArgumentNullException(nameof(data));
            if (state != AudioDataLoadState.Loaded || this.data.Length == 0 || offsetSamples < 0) return false;
            beforeRead?.Invoke();
            int total = this.data.Length;
            long start = (long)offsetSamples * channelCount % total;
            for (int i = 0; i < data.Length; i++)
            {
                data[i] = this.data[(start + i) % total];
            }
            return true;
        }

        /// <summary>The samples themselves, a recording brought up to date first (for AudioSource).</summary>
        internal float[] ReadBuffer()
        {
            beforeRead?.Invoke();
            return data;
        }

        /// <summary>The samples themselves as they are (for the microphone that writes them).</summary>
        internal float[] RawBuffer
        {
            get { return data; }
        }
    }
}
