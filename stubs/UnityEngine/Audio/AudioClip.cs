// Stand-in for Unity's AudioClip: interleaved float samples (channels per frame, frequency frames
// a second) with Create and SetData (wrapping past the end), and its load state.
using System;

namespace UnityEngine
{
    /// <summary>
    /// Unity also has Unloaded and Loading; clips here are either loaded or failed from the start.
    /// </summary>
    public enum AudioDataLoadState
    {
        Loaded = 2,
        Failed = 3
    }

    public sealed class AudioClip : Object
    {
        float[] data = new float[0];
        int channelCount = 1;
        int sampleRate = 44100;
        AudioDataLoadState state;
        // Set while a microphone records into this clip: brings the recording up to date.
        internal Action beforeRead;

        AudioClip()
        {
        }

        public int samples { get { return data.Length / channelCount; } }
        public int channels { get { return channelCount; } }
        public int frequency { get { return sampleRate; } }
        public AudioDataLoadState loadState { get { return state; } }

        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
        {
            if (lengthSamples <= 0) throw new ArgumentException("Length of created clip must be larger than 0");
            if (channels <= 0) throw new ArgumentException("Number of channels in created clip must be greater than 0");
            if (frequency <= 0) throw new ArgumentException("Frequency in created clip must be greater than 0");
            return FromSamples(name, new float[(long)lengthSamples * channels], channels, frequency);
        }

        internal static AudioClip FromSamples(string name, float[] interleaved, int channels, int frequency)
        {
            return new AudioClip { name = name, data = interleaved, channelCount = channels, sampleRate = frequency, state = AudioDataLoadState.Loaded };
        }

        internal static AudioClip Failed(string name)
        {
            return new AudioClip { name = name, state = AudioDataLoadState.Failed };
        }

        public bool SetData(float[] data, int offsetSamples)
        {
            if (data == null) throw new ArgumentNullException(nameof(data));
            if (state != AudioDataLoadState.Loaded || this.data.Length == 0 || offsetSamples < 0) return false;
            int total = this.data.Length;
            long start = (long)offsetSamples * channelCount % total;
            int count = Math.Min(data.Length, total);
            for (int i = 0; i < count; i++) this.data[(start + i) % total] = data[i];
            return true;
        }

        internal float[] ReadBuffer()
        {
            beforeRead?.Invoke();
            return data;
        }

        internal float[] RawBuffer { get { return data; } }
    }
}
